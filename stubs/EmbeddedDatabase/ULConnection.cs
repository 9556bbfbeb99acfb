// Stand-in for the embedded database's ADO.NET client, which no registry serves: only what the
// project calls. It hands on to SQLite through Microsoft.Data.Sqlite and, when a command runs,
// translates the SQL that the bean repository sends: "select first" gives at most one row,
// "FOR READ ONLY" is dropped, and each '?' is bound in order to the parameters added.
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace iAnywhere.Data.UltraLite
{
	/// <summary>
	/// A connection over a SQLite connection string ("Data Source=file").
	/// </summary>
	public class ULConnection : SqliteConnection
	{
		public ULConnection(string connectionString) : base(connectionString)
		{
		}

		/// <summary>
		/// Commands join the connection's open transaction, as SQLite requires.
		/// </summary>
		public override SqliteCommand CreateCommand()
		{
			ULCommand cmd = new ULCommand();
			cmd.Connection = this;
			cmd.Transaction = Transaction;
			return cmd;
		}
	}

	public class ULCommand : SqliteCommand, IDbCommand
	{
		private string text;

		/// <summary>
		/// Reads back as it was set, with its '?' markers; the translation is made only to run it.
		/// </summary>
		string IDbCommand.CommandText
		{
			get { return text; }
			set { text = value; }
		}

		int IDbCommand.ExecuteNonQuery()
		{
			Translate();
			return ExecuteNonQuery();
		}

		IDataReader IDbCommand.ExecuteReader()
		{
			Translate();
			return ExecuteReader();
		}

		private void Translate()
		{
			string sql = Regex.Replace(text.Trim(), @"\s+FOR\s+READ\s+ONLY$", "", RegexOptions.IgnoreCase);
			Match first = Regex.Match(sql, @"^select\s+first\s", RegexOptions.IgnoreCase);
			if (first.Success)
			{
				sql = "select " + sql.Substring(first.Length) + " limit 1";
			}
			int n = 0;
			// Quoted strings are matched too, so that a '?' inside one stays as it is.
			CommandText = Regex.Replace(sql, @"'[^']*'|\?", m => m.Value == "?" ? "@p" + n++ : m.Value);
			for (int i = 0; i < Parameters.Count; i++)
			{
				Parameters[i].ParameterName = "@p" + i;
			}
		}
	}
}
