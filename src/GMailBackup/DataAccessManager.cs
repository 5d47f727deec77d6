/*
 * Gives the rest of the program three SQLite operations: run a query into a DataTable, run a
 * statement, and insert a row and return its new id. Each call takes one process-wide lock, opens
 * a fresh connection and binds its values as positional @p parameters. The connection builds the
 * four tables the first time the database file is missing, and everything is disposed before the
 * call returns. updateLogDetail and InsertErrorDetail build their SQL on top of these operations.
 */
namespace GMailBackup
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using Mono.Data.Sqlite;

    /// <summary>
    /// Reads and writes the program's database (Properties.Settings.Default.DatabaseConnectionString,
    /// Database.sdf in the program's folder) with SQLite. The tables are made when the file is new.
    /// </summary>
    internal class DataAccessManager
    {
        /// <summary>
        /// Static, so calls from every instance and thread are serialized, one connection at a
        /// time.
        /// </summary>
        private static readonly object m_lock = new object();

        private const string SCHEMA =
            "CREATE TABLE IF NOT EXISTS PROFILE (PROFILEID INTEGER PRIMARY KEY AUTOINCREMENT, PROFILENAME TEXT, USERNAME TEXT, PASSWORD TEXT, DESTINATIONFOLDER TEXT, ENABLESSL TEXT);" +
            "CREATE TABLE IF NOT EXISTS LOGHISTORY (LOGHISTORYID INTEGER PRIMARY KEY AUTOINCREMENT, PROFILEID INTEGER, BACKUPTYPE TEXT, FORMAT TEXT, FROMDATE DATETIME, TODATE DATETIME, STARTTIME DATETIME, STOPTIME DATETIME, STATUS TEXT, MAILSAVEDCOUNT INTEGER, ERRORCOUNT INTEGER, RUNFOLDER TEXT, BACKUPLOCATION TEXT, COMPLETEDFOLDERS TEXT);" +
            "CREATE TABLE IF NOT EXISTS LOGDETAIL (LOGID INTEGER PRIMARY KEY AUTOINCREMENT, LOGHISTORYID INTEGER, FOLDERNAME TEXT, SUBJECT TEXT, [STATUS] TEXT);" +
            "CREATE TABLE IF NOT EXISTS ERRORDETAIL (ERRORID INTEGER PRIMARY KEY AUTOINCREMENT, LOGID INTEGER, ERRORTYPE TEXT, ERRORTEXT TEXT, STACKTRACE TEXT);";

        private SqliteConnection open()
        {
            // |DataDirectory|\ is replaced by the program's folder with exactly one trailing
            // separator, whether or not the base directory already ends in one.
            string connectionString = Properties.Settings.Default.DatabaseConnectionString.Replace("|DataDirectory|\\", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            // Checked before Open, because opening creates an empty file when none exists, and a
            // check made afterwards would never see a new database.
            bool isNew = !File.Exists((string)builder["Data Source"]);

            SqliteConnection connection = new SqliteConnection(connectionString);
            connection.Open();
            if (isNew)
            {
                using (SqliteCommand command = new SqliteCommand(SCHEMA, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            return connection;
        }

        private SqliteCommand command(SqliteConnection f_connection, string f_sql, object[] f_values)
        {
            SqliteCommand command = new SqliteCommand(f_sql, f_connection);
            for (int i = 0; i < f_values.Length; i++)
            {
                // Value i becomes @p{i}, so the SQL must name its parameters @p0, @p1, ... in the
                // order of the values; null is sent as DBNull.Value, that is, SQL NULL.
                command.Parameters.AddWithValue("@p" + i, f_values[i] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Runs a query whose values are the parameters @p0, @p1, ...
        /// </summary>
        internal DataTable getDataTable(string f_sql, params object[] f_values)
        {
            lock (m_lock)
            {
                using (SqliteConnection connection = open())
                using (SqliteCommand query = command(connection, f_sql, f_values))
                using (SqliteDataReader reader = query.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    // Load reads the whole result before the reader and connection are disposed,
                    // so the table stays usable after the return.
                    table.Load(reader);
                    return table;
                }
            }
        }

        /// <summary>
        /// Runs a statement whose values are the parameters @p0, @p1, ...
        /// </summary>
        internal int executeNonQuery(string f_sql, params object[] f_values)
        {
            lock (m_lock)
            {
                using (SqliteConnection connection = open())
                using (SqliteCommand statement = command(connection, f_sql, f_values))
                {
                    return statement.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Inserts one row and returns its id.
        /// </summary>
        internal int insertRow(string f_table, string[] f_columns, object[] f_values)
        {
            string[] names = new string[f_values.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // One placeholder per value; f_columns must list the same number of columns, in
                // the same order.
                names[i] = "@p" + i;
            }
            lock (m_lock)
            {
                // last_insert_rowid() runs on the same fresh connection, so it reports the row
                // this INSERT just made. E.g. table PROFILE with columns {PROFILENAME, USERNAME}
                // gives "INSERT INTO PROFILE (PROFILENAME, USERNAME) VALUES (@p0, @p1); SELECT
                // last_insert_rowid();".
                using (SqliteConnection connection = open())
                using (SqliteCommand insert = command(connection, "INSERT INTO " + f_table + " (" + string.Join(", ", f_columns) + ") VALUES (" + string.Join(", ", names) + "); SELECT last_insert_rowid();", f_values))
                {
                    return Convert.ToInt32(insert.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Sets the given columns of one per-mail log row.
        /// </summary>
        public void updateLogDetail(string[] f_columns, string[] f_values, int f_logID)
        {
            // One extra slot holds the id, which becomes the parameter after the last value;
            // f_values must give one value per column.
            object[] values = new object[f_values.Length + 1];
            string[] assignments = new string[f_columns.Length];
            for (int i = 0; i < f_columns.Length; i++)
            {
                assignments[i] = f_columns[i] + " = @p" + i;
                values[i] = f_values[i];
            }
            values[f_values.Length] = f_logID;
            // E.g. columns {STATUS, SUBJECT}, values {Saved, Hi} and id 7 give "UPDATE LOGDETAIL
            // SET STATUS = @p0, SUBJECT = @p1 WHERE LOGID = @p2", with 7 bound to @p2.
            executeNonQuery("UPDATE LOGDETAIL SET " + string.Join(", ", assignments) + " WHERE LOGID = @p" + f_values.Length, values);
        }

        /// <summary>
        /// Writes an error row of a mail's log row (LOGID).
        /// </summary>
        public void InsertErrorDetail(string[] f_columns, string[] f_values, bool f_isMailError)
        {
            // The row goes in through insertRow, so the column names and values follow its rules;
            // the new ERRORID is not returned.
            insertRow("ERRORDETAIL", f_columns, f_values);
        }
    }
}
