using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace DicCommon
{
    /// <summary>
    /// 一个 SQLite 连接：构造时打开，直到关闭。新写的语句都用参数传值
    /// </summary>
    public class SqLiteHelper
    {
        private readonly SQLiteConnection connection;
        /// <summary>
        /// The reader handed out last. Util_Close and CloseConnection look only at this one.
        /// </summary>
        private SQLiteDataReader? reader;

        public SqLiteHelper(string connectionString)
        {
            connection = new SQLiteConnection(connectionString);
            // Opened once here and kept open, and every method runs on this one connection.
            connection.Open();
            // 读取器可能在关闭后仍被读取（见 Util_Close）；WAL 下它不会挡住其他连接的写入
            ExecuteNonQuery("PRAGMA journal_mode=WAL");
        }

        public int ExecuteNonQuery(string sql)
        {
            return Command(sql).ExecuteNonQuery();
        }

        /// <summary>
        /// 读取器关闭时连接随之关闭
        /// </summary>
        public SQLiteDataReader ExecuteQueryTable(string sql)
        {
            // Each query replaces the stored reader, so only the latest reader is tracked.
            reader = Command(sql).ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }

        public int InsertFullTable(string table, string[] values)
        {
            // Values bind by position as @v0, @v1 and so on, e.g. 3 values give VALUES (@v0, @v1,
            // @v2). table goes into the SQL text as given.
            SQLiteCommand command = Command("INSERT INTO " + table + " VALUES (" + string.Join(", ", values.Select((v, i) => "@v" + i)) + ")");
            Bind(command, values);
            return command.ExecuteNonQuery();
        }

        public int DeleteRow(string table, string col, string value, string op)
        {
            // col, op and table go into the SQL text as given, and only value is a parameter.
            SQLiteCommand command = Command("DELETE FROM " + table + " WHERE " + col + " " + op + " @value");
            command.Parameters.AddWithValue("@value", value);
            return command.ExecuteNonQuery();
        }

        public int UpdateFullRow(string table, string[] cols, string[] values, string keyCol, string keyValue, string op)
        {
            // cols[i] is set from values[i], e.g. {a, b} gives SET a = @v0, b = @v1, so both
            // arrays need the same length.
            SQLiteCommand command = Command("UPDATE " + table + " SET " + string.Join(", ", cols.Select((c, i) => c + " = @v" + i)) + " WHERE " + keyCol + " " + op + " @key");
            Bind(command, values);
            command.Parameters.AddWithValue("@key", keyValue);
            return command.ExecuteNonQuery();
        }

        public int CreateTable(string table, string[] cols, string[] types)
        {
            // types[i] is the type of cols[i]. IF NOT EXISTS makes a repeat call leave an existing
            // table untouched.
            return ExecuteNonQuery("CREATE TABLE IF NOT EXISTS " + table + " (" + string.Join(", ", cols.Select((c, i) => c + " " + types[i])) + ")");
        }

        public SQLiteDataReader QueryAll(string table)
        {
            return ExecuteQueryTable("SELECT * FROM " + table);
        }

        /// <summary>
        /// value 由调用方给出已转义、带引号的 SQL 字面量，原样放入
        /// </summary>
        public SQLiteDataReader ReadFullTable(string table, string[] cols, string col, string op, string value)
        {
            return ExecuteQueryTable("SELECT " + string.Join(", ", cols) + " FROM " + table + " WHERE " + col + " " + op + " " + value);
        }

        /// <summary>
        /// 关闭连接；已交出且仍未关闭的读取器保留连接，由它关闭
        /// </summary>
        public void Util_Close()
        {
            if (reader == null || reader.IsClosed) connection.Close();
        }

        public void CloseConnection()
        {
            // Closing the reader also closes the connection through CloseConnection behaviour, and
            // the second Close then does nothing.
            reader?.Close();
            connection.Close();
        }

        private SQLiteCommand Command(string sql)
        {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        private static void Bind(SQLiteCommand command, string[] values)
        {
            // These names must match those built in InsertFullTable and UpdateFullRow: "@v" plus
            // the index.
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@v" + i, values[i]);
            }
        }
    }
}
