/*
 * Manages a semi table of named items with volume, time, materials and a factory name, kept in the
 * shared SQLite file. Start opens the connection, and pressing L calls Select to log every row.
 * The table-building methods run on that same connection through the shared command field,
 * creating and disposing one command per statement.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;
public class SqlitesSemiPro : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;

    void Start()
    {
        Open();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            Select();
        }
    }

    void CreateTable()//创建表格
    {
        // time is declared double, which gives the column real affinity. The whole numbers that
        // Insert passes are therefore stored as reals and read back with GetDouble.
        command = new SqliteCommand("create table if not exists semi(uid integer primary key autoincrement,name text,volume integer,time double,materials text,materialsnum text,factory text)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

    }
    /// <summary>
    /// This throws when the semi table is missing, as there is no IF EXISTS.
    /// </summary>
    void DestoryTable()//丢弃表格
    {
        command = new SqliteCommand("drop table semi", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }


    /// <summary>
    /// Each call adds six rows, and a repeat call adds them again under new uids. In some rows,
    /// materials holds the name of another row; for example, '钢板' lists '钢', which is itself a row
    /// here.
    /// </summary>
    void Insert()//插入
    {

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('木板',1,2,'wood','1','Logging')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('拼接板',1,2,'wood','1','Logging')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('钢',1,3,'铁','1','Metallurgical')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('钢板',1,2,'钢','1','Metallurgical')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('钢管',1,2,'钢','1','Metallurgical')", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into semi(name,volume,time,materials,materialsnum,factory) values('螺钉',50,5,'钢','1','Metallurgical')", connection);
        command.ExecuteNonQuery();
        command.Dispose();



    }

    void Select()//表格查询函数
    {
        // SQLite matches table names without regard to case, so SEMI finds the semi table.
        command = new SqliteCommand("SELECT * FROM SEMI", connection);
        SqliteDataReader sqliteDataReader = command.ExecuteReader();

        // Column 2 (volume) is skipped. The indexes follow the CREATE order, so adding or moving a
        // column there shifts these reads.
        while (sqliteDataReader.Read())
        {
            int uid = sqliteDataReader.GetInt32(0);
            string name = sqliteDataReader.GetString(1);
            double time = sqliteDataReader.GetDouble(3);
            string materials = sqliteDataReader.GetString(4);
            string materialsnum = sqliteDataReader.GetString(5);
            string factory = sqliteDataReader.GetString(6);

            Debug.Log("uid:" + uid + " name:" + name + " time:" + time + " materials:" + materials + " materialsnum:" + materialsnum + " factory:" + factory);
        }
        sqliteDataReader.Close();
        command.Dispose();
    }



    void Open()
    {
        string dbPath = Application.dataPath + @"/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection(@"Data Source=" + dbPath);
        connection.Open();
    }
    void Close()
    {
        connection.Close();
    }
}
