namespace GPSSampleSmartphone
{
	using System;
	using System.Text;
	using System.Data;
	using System.Data.SqlServerCe;
	using System.Windows.Forms;

	using System.IO;
	using System.Security;

	// 19/Jun/2008 v2.0.0.0 - Base SqlServerCe database handler
	public abstract class Database : IDisposable
	{		// Derived Class calls this Database base class protected methods

		private string		strfile					= "";	// constructor
		private string		strconnectionstring		= "";	// constructor
		private string		strpassword				= "";	// constructor

		protected bool		SilentMode {
								get { return silentmode; }
								set { silentmode = value; }
				}
		private bool		silentmode				= false;

		private SqlCeConnection	cn					= new SqlCeConnection();
		protected SqlCeConnection	Cn {
										get { return cn; }
				}
		private	bool		disposed			= false;

		// Construction and Destruction	- - - - - - - - - - - - - - - - - - - - - - - - -

		// 30/Dec/2015 CEWindows constructor
		protected Database()
			{ System.Reflection.Assembly assemblyInfo =
						System.Reflection.Assembly.GetCallingAssembly();
			string name = assemblyInfo.Location;
			// Keeps everything up to and including the last directory separator, so the data file
			// sits in the program's own folder.
			name = name.Substring(0, name.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			string appdatabasefilename			// connect to this database file
					= @"AppStore.sdf";
			strfile = name + appdatabasefilename;
			strconnectionstring = formconnection(strfile, strpassword);
			cn = new SqlCeConnection(strconnectionstring);
			}

		private string formconnection(string strfile,string strpassword)
			{ string strret							// build connection string
				= "Data Source=" + strfile + ";";	// Encrypt if password has been provided
			if (strpassword != "")
				strret += "password=" + strpassword + ";";
			return strret;
			}

		/// <summary>
		/// Every bracket becomes a double quote, including brackets inside string literals, so [My
		/// Table] becomes "My Table" before the command reaches SQL Server Compact.
		/// </summary>
		private string translate_sql(string str)
			{ string strret = str;					// convert square brackets to sql quotes
			strret = strret.Replace("[", "\"");
			strret = strret.Replace("]", "\"");
			return strret;
			}

		/// <summary>
		/// Compact writes a new file beside the old one and then swaps it in, so the connection
		/// must be closed first. Without the close, the delete fails while the file is held open.
		/// The new file takes the same password as the original.
		/// </summary>
		protected void Compact()
			{ 
			if (!File.Exists(strfile))
				return;
			Close();
			SqlCeEngine engine = new SqlCeEngine
						(strconnectionstring);
			engine.Compact(formconnection(strfile + ".new", strpassword));
			engine.Dispose();
			File.Delete(strfile);
			File.Move(strfile + ".new", strfile);
			}

		protected void Open() {	// 20/may/2008 update to all scripts
			if (cn.State == ConnectionState.Open)
				return;
			cn.Open();
			}

		protected void Close() {
			if (cn.State != ConnectionState.Closed)
				cn.Close();
			}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize( this );
			}

		/// <summary>
		/// Safe to call more than once: a second call returns at once. With disposing false, the
		/// connection is left alone.
		/// </summary>
		public void Dispose(bool disposing) {
			if (disposed)			// already disposed?
				return;
			if (disposing) {		// The Dispose() method was explicitly caused
				cn.Dispose();
				}
			disposed = true;		// Set global flag to mark as disposed
			}

		// End Construction and Destruction	- - - - - -	- - - - - - - - - - - - - - - -

		// Sql methods	- - - - - - - - - -	- - - - - - - - - - - - - - - - - - -

		protected SqlCeResultSet SqlTableDirect(string tablename) {
					return SqlTableDirect(tablename, ""); }

		protected SqlCeResultSet SqlTableDirect(
							string tablename, string indexname)
			{
			// The prior open state is recorded so that only a connection opened by this call is
			// closed again on failure.
			bool open = cn != null				// record prior call open state
						&& cn.State == ConnectionState.Open;
			SqlCeCommand cmd = null;
			SqlCeResultSet resultset = null;
			try {
				if (!open)
					Open();
				
				cmd = new SqlCeCommand(tablename, cn);
				cmd.CommandType = CommandType.TableDirect; // TableDirect
				if (indexname != "")
					cmd.IndexName = indexname;			// e.g. plates.idxplates
				}
			catch {
				if (cmd != null) cmd.Dispose();
				if (!open) Close();
				throw new Exception("Sql - Could Not Open Db Connection" + 
						" TableDirect - " + tablename); }
			// The command is disposed in finally whether or not ExecuteResultSet succeeds. The
			// connection stays open on success because the returned result set reads through it;
			// the caller closes it.
			try {
				resultset = cmd.ExecuteResultSet(
									ResultSetOptions.None);
			} catch (SqlCeException e) {
				if (!open) Close();
				throw new Exception( e.Message +
						"TableDirect - " + tablename); }
			finally {
				cmd.Dispose(); }
			return resultset;
			}
		
		protected SqlCeResultSet Sql(string strsql) {
					return Sql(strsql, null); }
		
		protected SqlCeResultSet Sql(string strsql,
							SqlCeParameter[] prms)
			{
			bool open = cn != null				// record prior call open state
						&& cn.State == ConnectionState.Open;
			SqlCeCommand cmd = null;
			SqlCeResultSet resultset = null;
			try {
				if (!open)
					Open();
				
				cmd = new SqlCeCommand(translate_sql(strsql), cn);
				cmd.CommandType = CommandType.Text;
				if (prms != null) {
					cmd.Parameters.AddRange(prms);
					}
				}
			catch {
				if (cmd != null)
					cmd.Dispose();
				if (!open)
					Close();
				showexception("Sql - Could Not Open Db Connection", strsql);
				return resultset; }
			// On success the connection is left open for the scrollable result set. On a SQL error
			// this returns null and the connection may still be open, since only the setup path
			// closes it.
			try {
				resultset = cmd.ExecuteResultSet(
								ResultSetOptions.Scrollable);
			} catch (SqlCeException e) {
				showerrors(e, strsql); }
			finally {
				cmd.Dispose(); }
			return resultset;
			}

		// SqlQuick returning single column single row result
		protected object SqlQuickValue(string strsql) {
								return SqlQuickValue(strsql, null); }
		
		protected object SqlQuickValue(string strsql,
							SqlCeParameter[] p) {
			bool open = cn != null		// record prior call open state
						&& cn.State == ConnectionState.Open;
			SqlCeCommand cmd = null;
			object value = null;
			try {
				if (!open)
					Open();
				
				cmd = new SqlCeCommand(translate_sql(strsql), cn);
				cmd.CommandType = CommandType.Text;
				if (p != null) {
					foreach (SqlCeParameter prm in p) {
						cmd.Parameters.Add(prm); }
					}
				}
			catch {
				if (cmd != null) cmd.Dispose();
				if (!open) Close();
				showexception("SqlQuickValue - Could Not Open Db Connection", strsql);
				return value; }
			try {
				value = cmd.ExecuteScalar();
			} catch (SqlCeException e) {
				showerrors(e, strsql); }
			finally {
				cmd.Dispose(); }
			// The connection is closed only if this call opened it, so callers that batch work on
			// an open connection keep it open.
			if (!open) Close();
			return value;
			}

		protected object SqlExecuteIdentity(string strsql) {
						return SqlExecuteIdentity(strsql, null); }

		// SqlExecute returning number of rows actioned for
		// Insert, Update, (not SELECT INTO - instead use CREATE TABLE followed by Insert)
		protected int SqlExecute(string strsql) {
						return SqlExecute(strsql, null); }

		protected int SqlExecute(string strsql, SqlCeParameter[] p)
			{ 
			int rowsactioned = -1;
			bool open = cn != null		// record prior call open state
						&& cn.State == ConnectionState.Open;
			SqlCeCommand cmd = null;
			try {
				if (!open) Open();
				cmd = new SqlCeCommand(translate_sql(strsql), cn);
				cmd.CommandType = CommandType.Text;
				if (p != null) {
					foreach (SqlCeParameter prm in p) {
						cmd.Parameters.Add(prm); }
					}
				}
			catch {
				if (cmd != null) cmd.Dispose();
				if (!open) Close();
				showexception("SqlExecute - Could Not Open Db Connection", strsql);
				return rowsactioned; }
			try {
				rowsactioned = cmd.ExecuteNonQuery();
			} catch (SqlCeException e) {
				showerrors(e, strsql); }
			finally {
				cmd.Dispose(); }
			if (!open) Close();
			return rowsactioned;
			}

		// SqlExecuteIdentity returning identity, for Insert on table with Identity column
		protected object SqlExecuteIdentity(string strsql, SqlCeParameter[] p)
			{ object result = null;
			bool open = cn != null		// record prior call open state
						&& cn.State == ConnectionState.Open;
			SqlCeCommand cmd = null;
			try {
				if (!open) Open();
				cmd = new SqlCeCommand(translate_sql(strsql), cn);
				cmd.CommandType = CommandType.Text;
				if (p != null) {
					foreach (SqlCeParameter prm in p) {
						cmd.Parameters.Add(prm); } }
				}
			catch {
				if (cmd != null) cmd.Dispose();
				if (!open) Close();
				showexception("SqlExecuteIdentity - Could Not Open Db Connection", strsql);
				return result; }
			// The identity is read on the same open command and connection straight after the
			// insert, so no other statement on this connection runs in between. The value comes
			// back as a string, or "" when the table has no identity.
			try {
				cmd.ExecuteNonQuery();		// first execute db change
				cmd.CommandText = "SELECT @@IDENTITY";
				result = DbToString(cmd.ExecuteScalar()); }
			catch (SqlCeException e) {
				showerrors(e, strsql); }
			finally {
				cmd.Dispose(); }
			if (!open) Close();
			return result;
			}


		// 30/May/2008 return sql select list as strings quoted at end of quotestrs
		protected string SqlQuotedList(string strsql)
			{ string crlf = "\r\n";						// Create TAB and CRLF Strings
			string quotestr = "'";
			string quoteend = "'";
			StringBuilder sb = new StringBuilder();
			SqlCeResultSet rs = null;
			rs = Sql(strsql);							// Create new temp RS

			if (rs != null) {						// Sql check of success	
				while (rs.Read()) {					// Get All Values from RS
					sb.Append(quotestr);
					try {
						sb.Append(DbToString(rs.GetValue(0))); }
					catch {}
					sb.Append(quoteend);
					sb.Append(crlf);
					}
				rs.Close();
				rs.Dispose();
				// Sql leaves the connection open for the result set, so it is closed here even if
				// it was open before this call.
				Close();
				}
			string strret = sb.ToString();				// remove last crlf
			if (strret.Length == 0)
				return "";
			// Strips only the trailing CRLF. When no rows come back the builder is empty and this
			// returns "" before any Substring call.
			strret = strret.Substring(0, strret.Length-crlf.Length);
			return strret;
			}


		// Database associated support methods		- - - - - - - - - - -	- - - - - - -

		// Database Management
		protected string Database_Size() {
			if (!Database_Present())
				return ""; 							// file does not exist
			FileInfo fi = new FileInfo(strfile);
			long len = fi.Length;					// bytes size
			// Whole-unit division truncates, so the "0.0" format always shows .0. For example,
			// 1536 bytes reports as 1.0 KB.
			if (len < 1024)
				return "" + len + " Bytes";
			long klen = len / 1024; 				// kb size
			if (klen < 1024)
				return klen.ToString("0.0") + " KB (" + len + " Bytes)";
			long klen2 = klen / 1024; 				// mb size
			if (klen2 < 1024)
				return klen2.ToString("0.0") + " MB (" + len + " Bytes)";
			return (klen2 / 1024).ToString("0.0") + " GB (" + len + " Bytes)";
			}

		// Sizes also records if any tables have prefixes
		protected DataTable TableSizes(ref bool haveprefixes) {
			DataTable dt = new DataTable();
			dt.Columns.Add("Prefix");
			dt.Columns.Add("ShortTableName");
			dt.Columns.Add("TableName");
			dt.Columns.Add("Rows");
			bool open = cn != null			// record prior call open state
						&& cn.State == ConnectionState.Open;
			try {
				if (!open) Open(); }
			catch {
				if (!open) Close();
				showexception("TableSizes - Could Not Open Db Connection", ""); 
				return dt; }
			// All table names are read before any counts are taken, so Sql's result set is closed
			// before SqlQuickValue runs on the same connection.
			SqlCeResultSet rs =  Sql(
				"SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES " +
				"WHERE TABLE_TYPE='TABLE' " +
				"ORDER BY TABLE_NAME");
			haveprefixes = false;
			if (rs != null) {
				while (rs.Read()) {
					string tablename = rs["TABLE_NAME"].ToString();
					DataRow dtr = dt.NewRow();
					dtr["TableName"] = tablename;
					// Only names with exactly one '$' are split into a prefix and a short name.
					// Names with none, or with two or more, keep the whole name as the short name.
					string[] strs = tablename.Split(new char[]{'$'});
					if (strs.Length == 2) {
						dtr["Prefix"] = strs[0];
						dtr["ShortTableName"] = strs[1];
						haveprefixes = true;
						}
					else {
						dtr["Prefix"] = "";
						dtr["ShortTableName"] = tablename;
						}
					dtr["Rows"] = 0;
					dt.Rows.Add(dtr);
					}
				rs.Close();
				rs.Dispose();
				}
			foreach (DataRow dtr in dt.Rows) {
					dtr.BeginEdit();
					// SqlQuickValue leaves the connection open here because it was opened above. A
					// failed count stores null in Rows.
					dtr["Rows"] = SqlQuickValue("SELECT count(1) from [" +
						dtr["TableName"] + "]");
					dtr.EndEdit();
				}
			if (!open) Close();
			return dt;
			}


		protected bool DoesTableExist(String table) {
			// 23/Mar/2007 remove surrounding [] as they cause index 0 query
			table = table.Replace("[","");
			table = table.Replace("]","");
			String sql =			// walk the sql statement string
					// create count statement
					"SELECT COUNT(1) ";
					// from table areas list
			sql += "FROM INFORMATION_SCHEMA.TABLES ";
					// add table condition
			sql += "WHERE TABLE_TYPE='TABLE' AND ";
			sql += "TABLE_NAME = @table";
					// end of create count
					
			bool exists = false;	// no error, but does table exits, or not
			// A failure or a null result from SqlQuickValue leaves exists false.
			try
				{ exists = Convert.ToInt32(SqlQuickValue(sql,
						new SqlCeParameter[] { new SqlCeParameter("@table", table) })) == 1; }
			catch
				{ ; } // returned not exists	
			return exists;
			}
		
		protected int DropTable(string table) {		// delete a table, e.g. can use to reset table's identity value
			// Brackets are stripped and double quotes doubled, because translate_sql turns the
			// surrounding brackets into double quotes.
			return SqlExecute("DROP TABLE [" +
				table.Replace("[", "").Replace("]", "").Replace("\"", "\"\"") + "]");
			}
		
		protected bool Database_Present() {
			return File.Exists(strfile); }

		protected bool Database_Delete() {		
			try {
				File.Delete(strfile);
				}
			catch {
				return false; }
			return true;
			}

		// 21/MAY/2008 CREATE DATABASE DB CODE

		// 20/mar/2007 create the database, replacing any existing file
		protected bool Create() {
			if (File.Exists(strfile))
				File.Delete(strfile);
			SqlCeEngine engine = new SqlCeEngine(strconnectionstring);
			engine.CreateDatabase();
			engine.Dispose();
			return true;
			}


		// 04/Apr/2007 v0.3.4.2 sql literal's, e.g. to duplicate a single '
		//   change it to 2 like the sql itself requires
		// do this in conjunction with the sql parameter's, 
		//	for man-made statements like Sql()
		// - note that a normal string can exceed the 4000character sql limit
		//    so it is better to use the statement directly, not in a string
		public static string SqlLiteral(string str) {
			string strret = str;
			strret = strret.Replace("''", "'");
			strret = strret.Replace("'", "''");
			strret = strret.Replace("\"\"", "\"");
			strret = strret.Replace("\"", "\"\"");
			return strret;
			}


		public static string SqlDate(DateTime dt) {
			string strret = dt.ToString("dd/MMM/yyyy"); // 20/Jun/2008 sql server ce now recognises ISO format, however 
			                                            // this format is also still valid. Only difference 18 July 2008:18:28:58
			return strret;
			}
		
		/// <summary>
		/// Inverse of DbToDateJDE: 1 Feb 2000 gives (100 * 1000) + 32 = 100032, and 31 Dec 1999
		/// gives 99365.
		/// </summary>
		public static string SqlDateJDE(DateTime dt) {
			string strret = String.Format("{0}", ( (dt.Year - 1900) * 1000) + dt.DayOfYear);
			return strret;
			}

		public static string SqlDateTime(DateTime dt) {
			string strret = dt.ToString("dd/MMM/yyyy HH:mm:ss");	// sql server ce 
			return strret;
			}

		public static string SqlDateTimeMidnight(DateTime dt) {
			string strret = dt.ToString("dd/MMM/yyyy 00:00:00");	// 20/Jun/2008 sql server ce 
			return strret;
			}

		// 12/Feb/2008 return end of day
		public static DateTime SqlDateTime2359(DateTime dt) {
			DateTime dtret = Convert.ToDateTime(dt.ToString("dd/MMM/yyyy 23:59:59"));	// sql server ce 
			return dtret;
			}

		public static string SqlTimeJDE(DateTime dt) {
			string strret = dt.ToString("HHmmss");
			return strret;
			}

		public static string SqlBoolJDE(bool totest) {
			return (totest ? "Y" : "N");
			}

		public static string SqlDateMatch(string field, DateTime dt) {
			string strret = "";
			strret += "DATEPART(day," + field 
				+ ") = " + dt.Day + " ";
			strret += "AND ";
			strret += "DATEPART(month," + field 
				+ ") = " + dt.Month + " ";
			strret += "AND ";
			strret += "DATEPART(year," + field 
				+ ") = " + dt.Year + " ";
			return strret;
			}

		// 13/may/2007 v0.4.1.1 add convert series of functions
		// - see index of this code in "Sql methods section" to make up for no stored procs
		public static decimal DbToDecimal(object val) {
			decimal strret;
			if (Convert.IsDBNull(val)) return 0;
			decimal strretdefault = 0;
			try {
				strret = Convert.ToDecimal(val.ToString()); }
			catch {
				strret =  strretdefault; }
			return strret;
			}
		
		public static float DbToFloat(object val) {
			float strret;
			if (Convert.IsDBNull(val)) return (float)0.00;
			float strretdefault = (float)0.00;
			try {
				strret = (float)Convert.ToDouble(val.ToString()); }
			catch {
				strret =  strretdefault; }
			return strret;
			}
		
		// JDEdwards booleans, Y or 1 = true
		public static bool DbToBoolJDE(object val) {
			if (Convert.IsDBNull(val)) return false;
			bool strretdefault = false;		// next line gets new value otherwise
			try {
				switch (val.ToString()) {
						case "Y":		// YES
						case "1":		// LEGACY
							strretdefault = true;
							break;
					}
				}
			catch {}
			return strretdefault;
			}

		// JDEdwards dates 100xxx = 2000
		public static DateTime DbToDateJDE(object val) {
			// A stored value of 100032 pads to "100032": century digit 1, year 00, day 032, giving
			// 1 Feb 2000. Five-digit values such as 99365 pad to "099365", giving 31 Dec 1999. The
			// century digit must be a single digit, so dates from 2900 on do not fit this layout.
			if (Convert.IsDBNull(val)) return DateTime.MinValue;
				decimal sqldate = Convert.ToDecimal(val.ToString());
				// The "000000" padding keeps the digit positions fixed for years before 2000.
				string sqldatestr = sqldate.ToString("000000");	// adding extra 0s changed ok (bug fix)
				int cen = Convert.ToInt32(sqldatestr.Substring(0, 1));	// 2000=100xxx, 2001=101xxx
				int year = Convert.ToInt32(sqldatestr.Substring(1, 2));
				int doy = Convert.ToInt32(sqldatestr.Substring(3));
				int jdeyear = year + (19 + cen) * 100; // 2000 = 0 + (19 + 1) * 100
				DateTime dt = new DateTime(jdeyear, 1, 1);
				dt = dt.AddDays(doy - 1);
				return dt;
		}

		// JDEdwards Times 235959 hhmmss
		public static DateTime DbToTimeJDE(object val) {
			if (Convert.IsDBNull(val)) return DateTime.MinValue;
				decimal sqltime = Convert.ToDecimal(val);
				string sqltimestr = sqltime.ToString("000000");
				int hour = Convert.ToInt32(sqltimestr.Substring(0, 2));
				int minute = Convert.ToInt32(sqltimestr.Substring(2, 2));
				int second = Convert.ToInt32(sqltimestr.Substring(4));
				DateTime dt = new DateTime(DateTime.MinValue.Year, 1, 1, hour, minute, second);
				return dt;
		}

		public static int DbToInt(object val) {
			int strret;
			if (Convert.IsDBNull(val)) return 0;
			int strretdefault = 0;
			try {
				strret = Convert.ToInt32(val.ToString()); }
			catch {
				strret =  strretdefault; }
			return strret;
			}

		// 29/Sep/2007 v0.5.2.0 convert boolean Y, y, 1 as valid
		public static bool DbToBool(object val) {
			bool strret;
			if (Convert.IsDBNull(val)) return false;
			bool fail = false;
			strret = false;
			// Conversion is tried as an integer first (only 1 is true), then as a Boolean, then by
			// a leading "y" in any case. So "2" is false and "Yes" is true.
			try {
				strret = (Convert.ToInt32(val) == 1); }
			catch {
				fail = true; }
			if (!fail) return strret;
			fail = false;
			try {
				strret = Convert.ToBoolean(val); }
			catch {
				fail = true; }
			if (!fail) return strret;
			fail = false;
			try {
				// Reached only when both earlier conversions fail.
				strret = (val.ToString().ToLower().StartsWith("y")); }
			catch{}
			return strret;
			}

		public static string DbToStringRTrim(object val) {
			string strret = DbToString(val);
			strret = strret.TrimEnd(new char[]{' '});
			return strret;
			}

		public static string DbToString(object val) {
			string strret;
			if (Convert.IsDBNull(val)) return "";
			string strretdefault = "";
			try {
				strret = val.ToString(); }
			catch {
				strret =  strretdefault; }
			return strret;
			}


		// 04/Nov/2006 please note sql server ce does not support nulls
		// 10/Jan/2007 v0.0.2.0 Return minvalue if Db value is null
		//    the receiving application should check against min_value
		public static DateTime DbToDateTime(object val) {
			DateTime datretdefault = DateTime.MinValue;
			DateTime strret;
			if (Convert.IsDBNull(val))
				return datretdefault;
			try {
				strret = Convert.ToDateTime(val); }
			catch {
				strret =  datretdefault; }
			return strret;
			}

		// 15/Oct/2007 pre-noon.navi dates
		public static string SqlNavisionTime(DateTime dt) {
			string strret = "'" + "1 JAN 1754 " + dt.ToString("HH:mm:ss") + "'";
			return strret;
				// NB dates greater than 1 JAN would need the long version, e.g. 'DD MMM CCYY'
			}
		public static DateTime NavisionMinDate {
			get { return new DateTime(
			// returns 1 Jan 1753
					1753,
					1, 1
				); } }
		public static DateTime NavisionMinTime {
			get { return new DateTime(
			// returns 1 Jan 1754
					1754,
					1, 1
				); } }
		/// <summary>
		/// The date part is replaced by 1 Jan 1754, and milliseconds are dropped.
		/// </summary>
		public static DateTime NavisionTime(DateTime dt) {
			return new DateTime(
					NavisionMinTime.Year,
					NavisionMinTime.Month,
					NavisionMinTime.Day,
					dt.Hour, dt.Minute, dt.Second
				); }
		public static DateTime NavisionDate(DateTime dt) {
			return new DateTime(
					dt.Year,
					dt.Month,
					dt.Day,
					0, 0, 0
				); }

		// form error handling
		protected void showexception(string msg, string strsql)
			{ if (silentmode) return;
					MessageBox.Show(msg +
						" Database Open Exception\n\n" + strsql, "SQL Error",
						MessageBoxButtons.OK, MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1);
			// This Exception was thrown because there may have been
			// a problem with the Database File, Computer Resources, Compact Framework,
			// Memory or other factors in the system.
			}
		
		protected SqlCeException showexception(SqlCeException e, string strsql)
			{ return showerrors(e, strsql); }

		// 04/Apr/2007 report exceptions depending on preference settings
		protected SqlCeException showerrors(SqlCeException e, string strsql) {
			if (silentmode)		// 08/Nov/2007 check silent mode
				return e;
			SqlCeErrorCollection ec = e.Errors;
			StringBuilder sb = new StringBuilder();
			Exception innerException = e.InnerException;
			if (null != innerException) {
				MessageBox.Show("Inner Exception: " +
					innerException.ToString(), "SQL Error"); }
			foreach (SqlCeError err in ec) {
				sb.Append("\n Error Code: " + err.HResult.ToString("X"));
				sb.Append("\n Message   : " + err.Message);
				sb.Append("\n Minor Err.: " + err.NativeError);
				sb.Append("\n Source    : " + err.Source);
				foreach( int numPar in err.NumericErrorParameters ) {
					if( 0 != numPar )
						sb.Append("\n Num. Par. : " + numPar);
					}
				foreach( string errPar in err.ErrorParameters ) {
					if( string.Empty != errPar )
						sb.Append("\n Err. Par. : " + errPar);
					}
				MessageBox.Show(sb.ToString(), "SQL Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				// The builder is reset so each error's box shows only its own details.
				sb.Remove(0, sb.Length);
				if (strsql.Length > 0) {
					if (MessageBox.Show("Copy To Clipboard?\n\n" + strsql, "SQL Error", 
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
								== DialogResult.Yes) {
						System.Windows.Forms.Clipboard.SetDataObject(strsql);   // copy sql-error to clipboard
						}
					}
				}
			return e;
			}
			
		}
}
