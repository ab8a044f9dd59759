/*
 * Reads counts from two SQLite databases: the game state with its solved levels, and the question
 * list. An instance opens its connection in the constructor and keeps it open until
 * CloseSqlConnection. ExecuteQuery runs raw SQL on that connection and hands back the reader, so
 * the caller must finish reading before closing. The static helpers each open a fresh instance,
 * bind their integers, read one count and close it.
 */
using System;
using Mono.Data.Sqlite;

public class MyDatabaseManager
{
    private SqliteConnection DBConnection;

    public MyDatabaseManager(string connectionString)
    {
        DBConnection = new SqliteConnection(connectionString);
        DBConnection.Open();
    }

    public SqliteDataReader ExecuteQuery(string sqlQuery)
    {
        SqliteCommand DBCommand = DBConnection.CreateCommand();
        DBCommand.CommandText = sqlQuery;
        // The reader needs the connection to stay open, so closing it ends the reading.
        return DBCommand.ExecuteReader();
    }

    public void CloseSqlConnection()
    {
        DBConnection.Close();
    }

    // Runs a COUNT query whose values are bound as @p0, @p1, ...
    private static int Count(string connectionString, string sqlQuery, params int[] values)
    {
        MyDatabaseManager DBManager = new MyDatabaseManager(connectionString);
        SqliteCommand DBCommand = DBManager.DBConnection.CreateCommand();
        DBCommand.CommandText = sqlQuery;
        // Values (2, 3) bind @p0 = 2 and @p1 = 3, following their position in the list.
        for (int i = 0; i < values.Length; i++)
        {
            DBCommand.Parameters.AddWithValue("@p" + i, values[i]);
        }
        // The scalar result of COUNT(*) is converted to int here.
        int count = Convert.ToInt32(DBCommand.ExecuteScalar());
        DBManager.CloseSqlConnection();
        return count;
    }

    public static int GetNumberOfSolvedLevelFromDB(int category)
    {
        return Count(MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE, "Select COUNT(*) from SOLVEDLEVELS where category=@p0", category);
    }

    public static int GetNumberOfSolvedLevelFromDB(int category, int stage)
    {
        return Count(MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE, "Select COUNT(*) from SOLVEDLEVELS where category=@p0 and stage=@p1", category, stage);
    }

    public static int LoadNumberOfLevelsFromDB(int category)
    {
        return Count(MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION, "Select COUNT(*) from QUESTION where category=@p0", category);
    }

    public static int LoadNumberOfLevelsFromDB(int category, int stage)
    {
        return Count(MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION, "Select COUNT(*) from QUESTION where category=@p0 and stage=@p1", category, stage);
    }

    public static bool VerifyIfSolvedLevelFromDB(int category, int stage, int level)
    {
        // Any matching row counts as solved, so a level saved twice still just gives true.
        return Count(MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE, "Select COUNT(*) from SOLVEDLEVELS where category=@p0 and stage=@p1 and level=@p2", category, stage, level) > 0;
    }
}
