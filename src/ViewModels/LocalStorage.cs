/*
 * Keeps serializable objects in a single SQLite table of key and blob rows, writing each value
 * with BinaryFormatter and reading it back the same way. Reads report failure through Try-style
 * results instead of exceptions, and writes replace any existing row for the key.
 */
using Android.Content;
using Android.Database.Sqlite;
using Android.Runtime;
using Android.Util;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyDrugs.ViewModels
{
	/// <summary>
	/// Local database for storing user preferences.
	/// </summary>
	public class LocalStorage : SQLiteOpenHelper
	{
		public static Context Context { get; set; }

		/// <summary>
		/// key is the primary key, so each key has at most one row.
		/// </summary>
		private static readonly string CREATE_STORAGE_TABLE = "CREATE TABLE LocalStorage (key varchar(255) primary key not null, value blob)";

		/// <summary>
		/// Uses the database file "fenviza" at schema version 1; OnCreate runs only when that
		/// database does not exist yet.
		/// </summary>
		public LocalStorage(Context context) : base(context, "fenviza", null, 1)
		{
		}

		public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
		{
			//Not used.
		}

		public override void OnCreate(SQLiteDatabase db)
		{
			db.ExecSQL(CREATE_STORAGE_TABLE);
		}

		/// <summary>
		/// Deserializes the first matching row. A missing key or any exception, whether from the
		/// query or from a blob that cannot be deserialized, returns false with a null value.
		/// </summary>
		public bool TryGetValue(string key, out object value)
		{
			try
			{
				SQLiteDatabase db = ReadableDatabase;
				using (var cursor = db.Query("LocalStorage", new string[] { "value" }, "key = ?", new string[] { key }, null, null, null))
				{
					if (cursor.MoveToFirst())
					{
						MemoryStream ms = new MemoryStream(cursor.GetBlob(0));
						BinaryFormatter bin = new BinaryFormatter();

						value = bin.Deserialize(ms);
						return true;
					}
				}
			}
			catch (Exception) { }

			value = null;
			return false;
		}

		public bool TryGetValue<T>(string key, out T value)
		{
			object objValue = null;
			if (TryGetValue(key, out objValue))
			{
				// The cast sits outside the catch of the method above, so a stored value of
				// another type throws InvalidCastException here instead of returning false.
				value = (T)objValue;
				return true;
			}

			value = default(T);
			return false;
		}

		public void Remove(string key)
		{
			SQLiteDatabase db = WritableDatabase;
			db.Delete("LocalStorage", "key = ?", new string[] { key });
		}

		public bool Contains(string key)
		{
			SQLiteDatabase db = ReadableDatabase;
			// COUNT(*) always yields one row, so this only tests whether a row for the key exists.
			using var cursor = db.Query("LocalStorage", new string[] { "COUNT(*)" }, "key = ?", new string[] { key }, null, null, null);
			if (cursor.MoveToFirst())
			{
				var count = cursor.GetInt(0);
				return count > 0;
			}

			return false;
		}

		public bool Add(string key, object value)
		{
			BinaryFormatter bin = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();

			bin.Serialize(ms, value);

			SQLiteDatabase db = WritableDatabase;
			ContentValues contentValue = new ContentValues();
			contentValue.Put("key", key);
			contentValue.Put("value", ms.ToArray());
			// Conflict.Replace overwrites the row of an existing key, which makes Add an
			// insert-or-update; it returns true whenever it gets this far.
			db.InsertWithOnConflict("LocalStorage", null, contentValue, Conflict.Replace);

			return true;
		}

		/// <summary>
		/// Reading a missing or unreadable key gives null; assigning goes through Add.
		/// </summary>
		public object this[string key]
		{
			get
			{
				object value = null;
				if (TryGetValue(key, out value)) return value;
				return null;
			}
			set { Add(key, value); }
		}
	}
}
