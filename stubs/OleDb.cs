// Stand-in for the Jet OLE DB provider (System.Data.OleDb), compiled in place of the framework's
// classes where the OS is not Windows (see README). It hands the work on to SQLite through
// Mono.Data.Sqlite: the connection string's Data Source is mapped to the local SQLite file that
// the REGISTRATION_DB setting names (by default the Data Source's file name with .sqlite, beside
// the program), and a new file gets the schema in RegistrationData.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		private readonly string stringconnection;
		internal SqliteConnection sqlite;
		// Columns declared BIT: Jet's Yes/No columns, which take "Yes", "No", "True", "False"
		// and numbers.
		internal readonly HashSet<string> yesnocolumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public OleDbConnection(string connectionString)
		{
			stringconnection = connectionString;
		}

		public ConnectionState State
		{
			get { return (sqlite == null) ? ConnectionState.Closed : sqlite.State; }
		}

		private string GetDatabaseFile()
		{
			string stringfile = Environment.GetEnvironmentVariable("REGISTRATION_DB");
			if (!string.IsNullOrEmpty(stringfile))
			{
				return stringfile;
			}
			string stringsource = "";
			foreach (string stringpart in stringconnection.Split(';'))
			{
				if (stringpart.Trim().StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
				{
					stringsource = stringpart.Substring(stringpart.IndexOf('=') + 1).Trim();
				}
			}
			stringsource = stringsource.Substring(stringsource.LastIndexOfAny(new[] { '\\', '/' }) + 1);
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileNameWithoutExtension(stringsource) + ".sqlite");
		}

		public void Open()
		{
			string stringfile = GetDatabaseFile();
			bool boolnew = !File.Exists(stringfile);
			var conn = new SqliteConnection("Data Source=" + stringfile + ";Version=3");
			conn.Open();
			using (var cmd = conn.CreateCommand())
			{
				if (boolnew)
				{
					cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegistrationData.sql"));
					cmd.ExecuteNonQuery();
				}
				var lsttables = new List<string>();
				cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table'";
				using (var dr = cmd.ExecuteReader())
				{
					while (dr.Read()) lsttables.Add(dr.GetString(0));
				}
				foreach (string stringtable in lsttables)
				{
					cmd.CommandText = "PRAGMA table_info([" + stringtable + "])";
					using (var dr = cmd.ExecuteReader())
					{
						while (dr.Read())
						{
							if (dr["type"].ToString().ToUpper() == "BIT") yesnocolumns.Add(dr["name"].ToString());
						}
					}
				}
			}
			sqlite = conn;
		}

		public void Close()
		{
			if (sqlite != null)
			{
				sqlite.Close();
				sqlite = null;
			}
		}
	}

	public class OleDbParameterCollection
	{
		internal readonly List<KeyValuePair<string, object>> lstparameters = new List<KeyValuePair<string, object>>();

		/// <summary>
		/// The name is only a label: values bind to the "?" marks by position, as in OLE DB.
		/// </summary>
		public void AddWithValue(string parameterName, object value)
		{
			lstparameters.Add(new KeyValuePair<string, object>(parameterName, value));
		}
	}

	public class OleDbCommand : IDisposable
	{
		private readonly OleDbConnection connection;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			CommandText = cmdText;
			this.connection = connection;
		}

		public string CommandText { get; set; }
		public CommandType CommandType { get; set; } = CommandType.Text;
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

		private SqliteCommand CreateSqliteCommand()
		{
			if (connection.State != ConnectionState.Open)
			{
				throw new InvalidOperationException("The connection is not open.");
			}
			var cmd = new SqliteCommand(CommandText, connection.sqlite);
			foreach (var kvp in Parameters.lstparameters)
			{
				object value = kvp.Value;
				// A Yes/No column stores Jet's True (-1) or False (0), whatever text it was given.
				if (value is string && connection.yesnocolumns.Contains(kvp.Key))
				{
					string stringvalue = ((string)value).Trim().ToUpper();
					value = (stringvalue == "" || stringvalue == "0" || stringvalue == "NO" || stringvalue == "FALSE") ? 0 : -1;
				}
				cmd.Parameters.Add(new SqliteParameter { Value = value });
			}
			return cmd;
		}

		public OleDbDataReader ExecuteReader()
		{
			using (var cmd = CreateSqliteCommand())
			{
				return new OleDbDataReader(cmd.ExecuteReader());
			}
		}

		public int ExecuteNonQuery()
		{
			using (var cmd = CreateSqliteCommand())
			{
				return cmd.ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
		}
	}

	public class OleDbDataReader : IDisposable
	{
		private readonly SqliteDataReader reader;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			this.reader = reader;
		}

		public bool IsClosed
		{
			get { return reader.IsClosed; }
		}

		public bool Read()
		{
			return reader.Read();
		}

		public object this[string name]
		{
			get { return reader[name]; }
		}

		public void Close()
		{
			reader.Close();
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
