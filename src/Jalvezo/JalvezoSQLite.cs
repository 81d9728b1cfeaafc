/*
 * Wraps Mono.Data.Sqlite calls in helpers that return a query's rows as a DataTable, one column's
 * distinct values as a list, a single value converted to a .NET type, or a success flag, and adds
 * one helper that creates a new database file. Most helpers catch every exception and report
 * failure only through a fallback value: an empty or partly filled table, "", -1,
 * DateTime.MinValue or false. The list helpers read every row and then close and dispose both the
 * reader and the caller's command, so that command cannot be reused. The DataTable helpers open a
 * closed connection and leave it open, while the scalar and non-query helpers run on the
 * connection as they find it.
 */
using System;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

namespace Jalvezo
{
    public class JalvezoSQLite
    {
        /// <summary>
        /// Opens the connection only if its state is Closed, and never closes it. On any error it
        /// returns whatever rows Fill had loaded so far, or an empty table, so an empty result can
        /// also mean the query failed.
        /// </summary>
        public DataTable FillDataTableSQL(SqliteConnection connection, string selectCommand)
        {
            DataTable dataTable = new DataTable();
            try
            {
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                SqliteDataAdapter sqliteDataAdapter = new SqliteDataAdapter(selectCommand, connection);
                // Fixed culture so comparisons and formatting inside the table do not depend on
                // the machine's culture settings.
                dataTable.Locale = CultureInfo.InvariantCulture;
                sqliteDataAdapter.Fill(dataTable);
            }
            catch
            {
            }
            return dataTable;
        }

        /// <summary>
        /// Same as the overload above, but runs a ready-made command, so parameters bound on it are
        /// kept.
        /// </summary>
        public DataTable FillDataTableSQL(SqliteCommand selectCommand)
        {
            DataTable dataTable = new DataTable();
            try
            {
                if (selectCommand.Connection.State == ConnectionState.Closed)
                {
                    selectCommand.Connection.Open();
                }
                SqliteDataAdapter sqliteDataAdapter = new SqliteDataAdapter(selectCommand);
                dataTable.Locale = CultureInfo.InvariantCulture;
                dataTable.TableName = "tabela";
                sqliteDataAdapter.Fill(dataTable);
            }
            catch
            {
            }
            return dataTable;
        }

        /// <summary>
        /// Reads column nr_pola from each row and keeps each int value once, in the order first
        /// seen. Rows whose value cannot be read as an int, such as NULL, are skipped without
        /// notice: values 3, 1, 3, NULL, 2 give [3, 1, 2].
        /// </summary>
        public System.Collections.Generic.List<int> FillListOfInt32(SqliteCommand command, int nr_pola)
        {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            // Outside the try, so an error while starting the query reaches the caller, and the
            // command is then not disposed.
            SqliteDataReader sqliteDataReader = command.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                try
                {
                    int item = sqliteDataReader.GetInt32(nr_pola);
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
                catch
                {
                }
            }
            // Cleanup after the last row: the reader is closed and disposed, then the caller's
            // command is disposed as well.
            if (sqliteDataReader != null)
            {
                if (!sqliteDataReader.IsClosed)
                {
                    sqliteDataReader.Close();
                }
                sqliteDataReader.Dispose();
            }
            command.Dispose();
            return list;
        }

        /// <summary>
        /// Same pattern for text; strings are compared case-sensitively, so "A" and "a" are both
        /// kept.
        /// </summary>
        public System.Collections.Generic.List<string> FillListOfString(SqliteCommand command, int nr_pola)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            SqliteDataReader sqliteDataReader = command.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                try
                {
                    string item = sqliteDataReader.GetString(nr_pola);
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
                catch
                {
                }
            }
            if (sqliteDataReader != null)
            {
                if (!sqliteDataReader.IsClosed)
                {
                    sqliteDataReader.Close();
                }
                sqliteDataReader.Dispose();
            }
            command.Dispose();
            return list;
        }

        /// <summary>
        /// DateTime equality compares the full timestamp, so two rows on the same day at different
        /// times give two entries.
        /// </summary>
        public System.Collections.Generic.List<DateTime> FillListOfDateTime(SqliteCommand command, int nr_pola)
        {
            System.Collections.Generic.List<DateTime> list = new System.Collections.Generic.List<DateTime>();
            SqliteDataReader sqliteDataReader = command.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                try
                {
                    DateTime item = sqliteDataReader.GetDateTime(nr_pola);
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
                catch
                {
                }
            }
            if (sqliteDataReader != null)
            {
                if (!sqliteDataReader.IsClosed)
                {
                    sqliteDataReader.Close();
                }
                sqliteDataReader.Dispose();
            }
            command.Dispose();
            return list;
        }

        /// <summary>
        /// Each date is turned into yyyy-MM-dd text before the duplicate check, so rows on the same
        /// calendar day but at different times give one entry.
        /// </summary>
        public System.Collections.Generic.List<string> FillListOfDateTimeToStringShort(SqliteCommand command, int nr_pola)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            SqliteDataReader sqliteDataReader = command.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                try
                {
                    DateTime dateTime = sqliteDataReader.GetDateTime(nr_pola);
                    if (!list.Contains(dateTime.ToString("yyyy-MM-dd")))
                    {
                        list.Add(dateTime.ToString("yyyy-MM-dd"));
                    }
                }
                catch
                {
                }
            }
            if (sqliteDataReader != null)
            {
                if (!sqliteDataReader.IsClosed)
                {
                    sqliteDataReader.Close();
                }
                sqliteDataReader.Dispose();
            }
            command.Dispose();
            return list;
        }

        /// <summary>
        /// A NULL value gives "" because DBNull's text is empty. No row gives a null result, whose
        /// ToString throws, so that also gives "". A "" result can therefore mean an error, no row
        /// or an empty value.
        /// </summary>
        public string GetString(SqliteCommand select)
        {
            try
            {
                return select.ExecuteScalar().ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Builds its own command on conn and disposes it after the value is read. Results follow
        /// the same rules as the overload above.
        /// </summary>
        public string GetString(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) return command.ExecuteScalar().ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// No row gives 0, because Convert.ToInt32(null) returns 0, while NULL throws and gives -1.
        /// A value outside the int range, such as 3000000000, overflows and also gives -1, as does
        /// a stored -1 itself.
        /// </summary>
        public int GetInt(SqliteCommand select)
        {
            try
            {
                return Convert.ToInt32(select.ExecuteScalar());
            }
            catch
            {
                return -1;
            }
        }

        public int GetInt(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) return Convert.ToInt32(command.ExecuteScalar());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// As with GetInt, no row gives 0, and NULL or a failed conversion gives -1.
        /// </summary>
        public long GetLong(SqliteCommand select)
        {
            try
            {
                return Convert.ToInt64(select.ExecuteScalar());
            }
            catch
            {
                return -1L;
            }
        }

        public long GetLong(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) return Convert.ToInt64(command.ExecuteScalar());
            }
            catch
            {
                return -1L;
            }
        }

        /// <summary>
        /// A fresh NumberFormatInfo uses '.' as the decimal separator, so text such as "12.5"
        /// converts to 12.5 whatever the machine culture. No row gives 0, and a failure gives -1.
        /// </summary>
        public decimal GetDecimal(SqliteCommand select)
        {
            try
            {
                return Convert.ToDecimal(select.ExecuteScalar(), new NumberFormatInfo());
            }
            catch
            {
                return -1;
            }
        }

        public decimal GetDecimal(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) return Convert.ToDecimal(command.ExecuteScalar(), new NumberFormatInfo());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// True only means ExecuteNonQuery did not throw; the count of affected rows is discarded,
        /// so an UPDATE that matched nothing still returns true.
        /// </summary>
        public bool ExecuteSql(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) command.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the given command on its own connection and does not dispose it, so the caller
        /// keeps ownership and may run it again.
        /// </summary>
        public bool ExecuteSql(SqliteCommand select, SqliteConnection conn)
        {
            try
            {
                select.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for an empty path or a file that already exists, so an existing database
        /// is never replaced. True comes only from a successful CreateFile.
        /// </summary>
        public bool CreateSQLiteFile(string plik)
        {
            bool utworzono = false;
            if (plik == "")
            {
                return false;
            }
            if (System.IO.File.Exists(plik))
            {
                return false;
            }
            try
            {
                SqliteConnection.CreateFile(plik);
                utworzono = true;
            }
            catch
            {
            }
            return utworzono;
        }

        /// <summary>
        /// No row gives DateTime.MinValue, because Convert.ToDateTime(null) returns it. NULL or
        /// text that cannot be parsed throws and gives the same value through the catch, so
        /// MinValue covers all three cases.
        /// </summary>
        public DateTime GetDateTime(SqliteCommand select)
        {
            try
            {
                return Convert.ToDateTime(select.ExecuteScalar());
            }
            catch
            {
                return DateTime.Parse("0001-01-01");
            }
        }

        /// <summary>
        /// Same as above, using a command it creates and disposes itself.
        /// </summary>
        public DateTime GetDateTime(string select, SqliteConnection conn)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(select, conn)) return Convert.ToDateTime(command.ExecuteScalar());
            }
            catch
            {
                return DateTime.Parse("0001-01-01");
            }
        }
    }
}
