// Stand-in for System.Data.SqlServerCe (SQL Server Compact): no package of it is served here and
// its engine is Windows-only. It holds only the members this program calls and hands the work to
// SQLite through Mono.Data.Sqlite. The SQL is passed on as it is, except for what SQLite lacks of
// SQL Server Compact's dialect that the program uses: INFORMATION_SCHEMA.TABLES, SELECT @@IDENTITY
// and CommandType.TableDirect.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
  public enum ResultSetOptions { None = 0, Scrollable = 2 }

  public class SqlCeConnection : IDisposable
  {
    string connectionString;
    internal SqliteConnection Sqlite;

    public SqlCeConnection() : this("") { }
    public SqlCeConnection(string connectionString) { this.connectionString = connectionString; }

    public ConnectionState State
    {
      get { return Sqlite == null ? ConnectionState.Closed : Sqlite.State; }
    }

    public void Open()
    {
      string file = SqlCeEngine.DataSource(connectionString);
      // As SQL Server Compact does, opening a file that does not exist fails instead of creating it.
      if (!File.Exists(file))
        throw new SqlCeException("The database file cannot be found. [ Data Source = " + file + " ]", 0, "SqlCeConnection");
      Sqlite = new SqliteConnection("Data Source=" + file);
      Sqlite.Open();
    }

    public void Close()
    {
      if (Sqlite != null)
        Sqlite.Dispose();
      Sqlite = null;
    }

    public void Dispose() { Close(); }

    /// <summary>
    /// Calling this before Open throws NullReferenceException in this stub, whereas SQL Server
    /// Compact throws InvalidOperationException when the connection is not open.
    /// </summary>
    public SqlCeTransaction BeginTransaction() { return new SqlCeTransaction(Sqlite.BeginTransaction()); }
  }

  public class SqlCeTransaction : IDisposable
  {
    internal SqliteTransaction Sqlite;
    internal SqlCeTransaction(SqliteTransaction transaction) { Sqlite = transaction; }
    public void Commit() { Sqlite.Commit(); }
    public void Rollback() { Sqlite.Rollback(); }
    public void Dispose() { Sqlite.Dispose(); }
  }

  public class SqlCeParameter
  {
    public SqlCeParameter() { SqlDbType = SqlDbType.NVarChar; }
    public SqlCeParameter(string parameterName, object value) : this()
    {
      ParameterName = parameterName;
      Value = value;
    }
    public string ParameterName { get; set; }
    public SqlDbType SqlDbType { get; set; }
    public byte Precision { get; set; }
    public byte Scale { get; set; }
    public int Size { get; set; }
    public object Value { get; set; }

    internal object SqliteValue()
    {
      // A decimal keeps the parameter's scale, as a numeric(p, s) column stores it.
      if (SqlDbType == SqlDbType.Decimal && Value is decimal)
        return Math.Round((decimal)Value, Scale, MidpointRounding.AwayFromZero);
      return Value;
    }
  }

  public class SqlCeParameterCollection : IEnumerable
  {
    List<SqlCeParameter> list = new List<SqlCeParameter>();
    public SqlCeParameter Add(SqlCeParameter value) { list.Add(value); return value; }
    public void AddRange(Array values) { foreach (SqlCeParameter p in values) list.Add(p); }
    public SqlCeParameter this[int index] { get { return list[index]; } }
    public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
  }

  public class SqlCeCommand : IDisposable
  {
    // INFORMATION_SCHEMA.TABLES as SQL Server Compact shows it, for the columns the program reads.
    const string Tables = "(SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table')";

    SqlCeConnection connection;
    SqlCeTransaction transaction;

    public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText, connection, null) { }
    public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
    {
      CommandText = commandText;
      CommandType = CommandType.Text;
      Parameters = new SqlCeParameterCollection();
      this.connection = connection;
      this.transaction = transaction;
    }

    public string CommandText { get; set; }
    public CommandType CommandType { get; set; }
    /// <summary>Kept only: a TableDirect read returns the whole table in SQLite's order.</summary>
    public string IndexName { get; set; }
    public SqlCeParameterCollection Parameters { get; private set; }

    SqliteCommand Command()
    {
      string sql = CommandType == CommandType.TableDirect
        ? "SELECT * FROM \"" + CommandText + "\""
        : CommandText.Replace("INFORMATION_SCHEMA.TABLES", Tables);
      SqliteCommand c = new SqliteCommand(sql, connection.Sqlite);
      if (transaction != null)
        c.Transaction = transaction.Sqlite;
      // Values are read at each run, so a value changed between runs is the one used.
      foreach (SqlCeParameter p in Parameters)
        c.Parameters.Add(new SqliteParameter(p.ParameterName, p.SqliteValue()));
      return c;
    }

    T Run<T>(Func<SqliteCommand, T> run)
    {
      SqliteCommand c = Command();
      try { return run(c); }
      catch (SqliteException e) { throw new SqlCeException(e.Message, (int)e.ErrorCode, e.Source); }
    }

    public void Prepare() { Run(c => { c.Prepare(); return 0; }); }

    public int ExecuteNonQuery() { return Run(c => c.ExecuteNonQuery()); }

    public object ExecuteScalar()
    {
      // These tables have no IDENTITY column, for which SQL Server Compact gives NULL.
      if (CommandText.Trim().Equals("SELECT @@IDENTITY", StringComparison.OrdinalIgnoreCase))
        return DBNull.Value;
      return Run(c => c.ExecuteScalar());
    }

    public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
    {
      // The options are ignored here, and the result reads forward only, whereas a Scrollable
      // result set in SQL Server Compact can also be scrolled.
      return Run(c => new SqlCeResultSet(c.ExecuteReader()));
    }

    /// <summary>
    /// Nothing is released here. The SqliteCommand built for each run is never disposed, unlike SQL
    /// Server Compact, whose Dispose frees the command's resources.
    /// </summary>
    public void Dispose() { }
  }

  public class SqlCeDataReader : IDisposable
  {
    SqliteDataReader reader;
    internal SqlCeDataReader(SqliteDataReader reader) { this.reader = reader; }
    public bool Read() { return reader.Read(); }
    public object this[string name] { get { return reader[name]; } }
    public object this[int ordinal] { get { return reader[ordinal]; } }
    public object GetValue(int ordinal) { return reader.GetValue(ordinal); }
    public void Close() { reader.Close(); }
    public void Dispose() { reader.Dispose(); }
  }

  public class SqlCeResultSet : SqlCeDataReader
  {
    internal SqlCeResultSet(SqliteDataReader reader) : base(reader) { }
  }

  public class SqlCeError
  {
    internal SqlCeError(string message, int nativeError, string source)
    {
      Message = message;
      NativeError = nativeError;
      Source = source;
      // Every error here carries this same HResult and zeroed or blank parameters, whereas SQL
      // Server Compact fills them from the error that occurred.
      HResult = unchecked((int)0x80004005);
      NumericErrorParameters = new int[3];
      ErrorParameters = new string[] { "", "", "" };
    }
    public int HResult { get; private set; }
    public string Message { get; private set; }
    public int NativeError { get; private set; }
    public string Source { get; private set; }
    public int[] NumericErrorParameters { get; private set; }
    public string[] ErrorParameters { get; private set; }
  }

  public class SqlCeErrorCollection : IEnumerable
  {
    List<SqlCeError> list = new List<SqlCeError>();
    internal SqlCeErrorCollection(SqlCeError error) { list.Add(error); }
    public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
  }

  public class SqlCeException : Exception
  {
    internal SqlCeException(string message, int nativeError, string source) : base(message)
    {
      Errors = new SqlCeErrorCollection(new SqlCeError(message, nativeError, source));
    }
    public SqlCeErrorCollection Errors { get; private set; }
  }

  public class SqlCeEngine : IDisposable
  {
    string connectionString;
    public SqlCeEngine(string connectionString) { this.connectionString = connectionString; }

    /// <summary>
    /// An existing file is replaced by an empty one here, since Mono's CreateFile creates the file
    /// afresh, whereas SQL Server Compact throws when the file already exists.
    /// </summary>
    public void CreateDatabase() { SqliteConnection.CreateFile(DataSource(connectionString)); }

    /// <summary>Writes a compacted copy of the database to the destination's Data Source.</summary>
    public void Compact(string destinationConnectionString)
    {
      using (SqliteConnection c = new SqliteConnection("Data Source=" + DataSource(connectionString)))
      {
        c.Open();
        SqliteCommand cmd = new SqliteCommand("VACUUM INTO @file", c);
        cmd.Parameters.Add(new SqliteParameter("@file", DataSource(destinationConnectionString)));
        cmd.ExecuteNonQuery();
      }
    }

    public void Dispose() { }

    internal static string DataSource(string connectionString)
    {
      DbConnectionStringBuilder b = new DbConnectionStringBuilder();
      b.ConnectionString = connectionString;
      object file;
      return b.TryGetValue("Data Source", out file) ? (string)file : "";
    }
  }
}
