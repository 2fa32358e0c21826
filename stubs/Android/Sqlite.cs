// Stand-in for Android's SQLite classes, running on real SQLite through Microsoft.Data.Sqlite in
// the app's data folder. Values always go in as parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
    /// <summary>
    /// Runs on Microsoft.Data.Sqlite without pooling, and queries copy every row into memory at
    /// once, where Android's cursors page through a window.
    /// </summary>
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        byte[] GetBlob(int columnIndex);
        int GetInt(int columnIndex);
    }
}

namespace Android.Database.Sqlite
{
    public enum Conflict { Replace = 5 }

    public abstract class SQLiteOpenHelper
    {
        readonly string name;
        readonly int version;
        SQLiteDatabase database;

        protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
        {
            this.name = name;
            this.version = version;
        }

        public SQLiteDatabase ReadableDatabase => Open();
        public SQLiteDatabase WritableDatabase => Open();

        /// <summary>A new database (user_version 0) gets OnCreate, an older one OnUpgrade.</summary>
        SQLiteDatabase Open()
        {
            if (database != null) return database;
            var folder = Path.Combine(StandIn.Phone.DataDir, "databases");
            Directory.CreateDirectory(folder);
            database = new SQLiteDatabase(Path.Combine(folder, name));
            // No transaction wraps OnCreate or OnUpgrade, and a file with a newer version is
            // simply overwritten. Android wraps them in a transaction and throws on downgrade by
            // default.
            var current = Convert.ToInt32(database.Scalar("PRAGMA user_version"));
            if (current == 0) OnCreate(database);
            else if (current < version) OnUpgrade(database, current, version);
            database.ExecSQL("PRAGMA user_version = " + version);
            return database;
        }

        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);
    }

    public class SQLiteDatabase
    {
        public interface ICursorFactory { }
        readonly SqliteConnection connection;

        internal SQLiteDatabase(string path)
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
        }

        SqliteCommand Command(string sql, IEnumerable<object> args)
        {
            var command = connection.CreateCommand();
            var i = 0;
            foreach (var arg in args ?? Enumerable.Empty<object>()) command.Parameters.AddWithValue("$p" + i++, arg ?? DBNull.Value);
            i = 0;
            command.CommandText = string.Concat(sql.Select(c => c == '?' ? "$p" + i++ : c.ToString()));
            return command;
        }

        internal object Scalar(string sql) { using var c = Command(sql, null); return c.ExecuteScalar(); }

        public void ExecSQL(string sql) { using var c = Command(sql, null); c.ExecuteNonQuery(); }

        public Database.ICursor Query(string table, string[] columns, string selection, string[] selectionArgs, string groupBy, string having, string orderBy)
        {
            var sql = $"SELECT {string.Join(", ", columns ?? new[] { "*" })} FROM {table}"
                + (selection != null ? " WHERE " + selection : "") + (groupBy != null ? " GROUP BY " + groupBy : "")
                + (having != null ? " HAVING " + having : "") + (orderBy != null ? " ORDER BY " + orderBy : "");
            using var command = Command(sql, selectionArgs);
            using var reader = command.ExecuteReader();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return new Cursor(rows);
        }

        public int Delete(string table, string whereClause, string[] whereArgs)
        {
            using var c = Command($"DELETE FROM {table}" + (whereClause != null ? " WHERE " + whereClause : ""), whereArgs);
            return c.ExecuteNonQuery();
        }

        public long InsertWithOnConflict(string table, string nullColumnHack, ContentValues initialValues, Conflict conflictAlgorithm)
        {
            var keys = initialValues.Values.Keys.ToList();
            var or = conflictAlgorithm == Conflict.Replace ? " OR REPLACE" : "";
            using var c = Command($"INSERT{or} INTO {table} ({string.Join(", ", keys)}) VALUES ({string.Join(", ", keys.Select(_ => "?"))})",
                keys.Select(k => initialValues.Values[k]));
            c.ExecuteNonQuery();
            return Convert.ToInt64(Scalar("SELECT last_insert_rowid()"));
        }

        class Cursor : Database.ICursor
        {
            readonly List<object[]> rows;
            int position = -1;
            public Cursor(List<object[]> rows) { this.rows = rows; }
            public bool MoveToFirst() { position = 0; return rows.Count > 0; }
            public byte[] GetBlob(int columnIndex) => (byte[])rows[position][columnIndex];
            public int GetInt(int columnIndex) => Convert.ToInt32(rows[position][columnIndex]);
            /// <summary>
            /// Does nothing, since the rows are already in memory and the reader was closed in
            /// Query.
            /// </summary>
            public void Dispose() { }
        }
    }
}
