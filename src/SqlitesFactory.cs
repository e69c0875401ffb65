/*
 * Holds the SQL for a FACTORY table in the shared SQLite file. The methods create the table, drop
 * it, add eight fixed rows and log the rows read back. Each method builds a new SqliteCommand into
 * the shared command field and runs it on the connection that Open creates, so Open must run
 * before any of them. Close ends that connection.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;

public class SqlitesFactory : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;

    void Start()
    {
    }

    /// <summary>
    /// IF NOT EXISTS lets repeat calls pass without error. AUTOINCREMENT fills ID, so the inserts
    /// leave that column out.
    /// </summary>
    void CreateTable()//创建表格
    {
        command = new SqliteCommand("CREATE TABLE IF NOT EXISTS FACTORY(ID INTEGER PRIMARY KEY AUTOINCREMENT,NAME TEXT,SIZE INTEGER,PRICE TEXT,NUM TEXT,LEVEL INTEGER,NAMECN TEXT)", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }
    /// <summary>
    /// With no IF EXISTS, this throws when no FACTORY table is present.
    /// </summary>
    void DestoryTable()//丢弃表格
    {
        command = new SqliteCommand("DROP TABLE FACTORY", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }


    /// <summary>
    /// Each call adds the same eight rows again under new IDs, since no other column is unique.
    /// PRICE and NUM hold space-separated entries of equal count, for example 'wood 石头' with '100
    /// 1'.
    /// </summary>
    void Insert()//插入
    {
        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('FurnitureFactory',3,'wood','100',1,'家具厂') ", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('LoggingCamp',3,'wood','100',1,'伐木场')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('MineCamp',3,'wood','100',1,'矿场')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('HardwareFactory',3,'wood','100',2,'五金厂')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('MetallurgicalFactory',3,'wood 石头','100 1',2,'冶金厂')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('PotteryFactory',3,'wood 陶土','100 1',3,'陶瓷厂')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('TextileFactory',3,'wood','100',3,'纺织厂')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("INSERT INTO FACTORY(NAME,SIZE,PRICE,NUM,LEVEL,NAMECN) VALUES('DesignArchitecture',3,'wood','100',1,'设计中心')", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }

    /// <summary>
    /// Columns are read by position 0 to 4 (ID, NAME, SIZE, PRICE, NUM), so these indexes must
    /// follow the CREATE order; LEVEL and NAMECN are not read.
    /// </summary>
    void Select()//表格查询函数
    {
        command = new SqliteCommand("SELECT * FROM FACTORY", connection);
        SqliteDataReader sqliteDataReader = command.ExecuteReader();
        while (sqliteDataReader.Read())
        {
            int id = sqliteDataReader.GetInt32(0);
            string name = sqliteDataReader.GetString(1);
            int size = sqliteDataReader.GetInt32(2);
            string price = sqliteDataReader.GetString(3);
            string num = sqliteDataReader.GetString(4);

            Debug.Log("id:" + id + " name:" + name + " size:" + size + " price:" + price + " num:" + num);
        }
    }



    void Open()
    {
        // The other Sqlites classes here build this same path, so they all read and write one
        // database file.
        string dbPath = Application.dataPath + @"/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection(@"Data Source=" + dbPath);
        connection.Open();
    }
    void Close()
    {
        connection.Close();
    }
}
