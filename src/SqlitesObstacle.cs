/*
 * Manages an obstacle table in the shared SQLite file and logs its rows on demand. Start opens the
 * connection once, and each press of L runs Select, which prints every row. CreateTable, Insert
 * and DestoryTable use the same connection and the shared command field, which each statement
 * replaces and then disposes.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;
public class SqlitesObstacle : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;

    void Start()
    {
        Open();
    }

    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so holding L logs the table once.
    /// Start has already run Open before the first Update.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            Select();
        }
    }

    /// <summary>
    /// AUTOINCREMENT fills uid, so Insert names only the other four columns. IF NOT EXISTS lets
    /// repeat calls pass without error.
    /// </summary>
    void CreateTable()//创建表格
    {
        command = new SqliteCommand("create table if not exists obstacle(uid integer primary key autoincrement,name text,materials text,materialsnum text,time integer)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

    }
    /// <summary>
    /// This throws if the obstacle table does not exist, because the DROP has no IF EXISTS.
    /// </summary>
    void DestoryTable()//丢弃表格
    {
        command = new SqliteCommand("drop table obstacle", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }


    /// <summary>
    /// Each call adds nine rows. A second call adds the same nine again under new uid values, since
    /// no other column is unique.
    /// </summary>
    void Insert()//插入
    {

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('圆','coin','20',5)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('大草','coin','10',3)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('尖','goldcoin','5',5)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('方','goldcoin','10',10)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('枯树','coin','20',5)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('树桩','coin','20',5)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('石头1','goldcoin','20',20)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('石头2','goldcoin','20',20)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into obstacle(name,materials,materialsnum,time) values('路牌','coin','15',4)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

    }

    /// <summary>
    /// Columns 0 to 3 are read by position, and time at column 4 is not read. The reader is closed
    /// and the command disposed at the end, so nothing stays open between presses of L.
    /// </summary>
    void Select()//表格查询函数
    {
        command = new SqliteCommand("select * from obstacle", connection);
        SqliteDataReader sqliteDataReader = command.ExecuteReader();

        while (sqliteDataReader.Read())
        {
            int uid = sqliteDataReader.GetInt32(0);
            string name = sqliteDataReader.GetString(1);
            string materials = sqliteDataReader.GetString(2);
            string materialsnum = sqliteDataReader.GetString(3);
            Debug.Log("uid:" + uid + " name:" + name + " materials:" + materials + " materialsnum:" + materialsnum);
        }
        sqliteDataReader.Close();
        command.Dispose();
    }





    void Open()
    {
        // This is the same path the other Sqlites classes use, so they all share one database
        // file.
        string dbPath = Application.dataPath + @"/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection(@"Data Source=" + dbPath);
        connection.Open();
    }
    void Close()
    {
        connection.Close();
    }
}
