/*
 * Maps one row of the POI table (latitude, longitude, name and a GUID key) to an object and writes
 * it back through SQL Server CE commands built on the inherited Database helpers. Update counts
 * the rows that already hold the current Rowid to choose between insert and update. It then packs
 * this object's parameters into a one-row two-dimensional array for BulkInsert or BulkUpdate.
 * Those methods run every row of the array in one transaction on the connection Cn, reusing row
 * 0's parameter objects and copying later rows' values into them by position. The Get*Values
 * methods produce parameter lists in the order that both the SQL text and this positional copy
 * depend on.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Data.SqlServerCe;

namespace GPSSampleSmartphone
{  	
	public partial class Poi:Database, IDisposable
	{	
		/// <summary>
		/// The table name is spliced into every SQL string here; only the values travel as
		/// parameters.
		/// </summary>
		private string tablename = "POI";
		private decimal lat_ = 0;
		private decimal long_ = 0;
		private string name = string.Empty;
		private System.Guid rowid = Guid.Empty;
		/// <summary>
		/// Update clears this after an insert, and while it is false Update throws. The caller must
		/// set KeyIntegrity back to true before updating this object again.
		/// </summary>
		private bool keyintegrity = true;
	
		public bool KeyIntegrity
		{
			get { return keyintegrity; }
			set { keyintegrity = value; }
		}
		
		public decimal Lat_
		{
			get { return lat_; }
			set { lat_ = value; }
		}
	
		public decimal Long_
		{
			get { return long_; }
			set { long_ = value; }
		}
	
		public string Name
		{
			get { return name; }
			// A value longer than 100 characters is cut to its first 100, matching the size of the
			// @name parameter. For example, a 120-character name keeps characters 0 to 99.
			set { 
				name = value;
 					if(name.Length>100) {
 						name = name.Substring(0,100);
 					}
			}
		}
	
		public System.Guid Rowid
		{
			get { return rowid; }
			set { rowid = value; }
		}
	
		public Poi()
		{ 
			initialise(); 
		}
	
		/// <summary>
		/// Writes the fields directly, so a name passed here is not cut to 100 characters as the
		/// Name setter would do.
		/// </summary>
		public Poi( decimal lat_, decimal long_, string name, System.Guid rowid ) 
		{ 
			initialise();
			this.lat_ = lat_; 
			this.long_ = long_; 
			this.name = name; 
			this.rowid = rowid; 
		}
		
		/// <summary>
		/// Standard dispose
		/// </summary>         
		public void Dispose()
		{
			// Runs the shared cleanup with disposing set, then tells the GC that no finalization
			// is needed for this object.
			Dispose(true);
		    GC.SuppressFinalize(this);
		}
		    	

		private bool disposed = false;

    	
		/// <summary>
		/// Standard dispose
		/// </summary>         
		/// <param name="disposing"></param>            
		public void Dispose(bool disposing)
		{
			// The disposed flag makes repeated calls do nothing, so base.Dispose is reached at
			// most once through this method.
			if (!this.disposed)
			{
				if(disposing)
				{
				}

				// Note that this is not thread safe.
				// Another thread could start disposing the object
				// after the managed resources are disposed,
				// but before the disposed flag is set to true.
				// If thread safety is necessary, it must be
				// implemented by the client.

				// Indicate that the instance has been disposed.
				this.disposed = true;   
                // Call base class implementation.
                base.Dispose(disposing);
           }
		}
	 	
	
		/// <summary>
		/// Delete the current POI
		/// </summary>
        public void Delete()
        {
            StringBuilder strsql = new StringBuilder();
            strsql.Append("DELETE FROM " + tablename + " ");
            strsql.Append("WHERE ");
    		strsql.Append("[ROWID] = @rowid ");

			// GetWhereValues supplies the single @rowid parameter that the WHERE clause names.
			SqlExecute(strsql.ToString(),GetWhereValues());
		}

		/// <summary>
		/// Update the current POI details, if it does not already exist, performs an Insert command
		/// </summary>
        public void Update()
        {
			if(!keyintegrity)
			{
				throw new Exception("POI key integrity error, a previous insert operation occured without the class being updated with all key field values.");
			}
 
            bool runinsert=true;

			StringBuilder stridcheck = new StringBuilder();
		
			{
				// An empty Rowid skips the existence check, so runinsert stays true and the row is
				// inserted with Guid.Empty as its key.
				if( this.rowid != Guid.Empty )
				{
					stridcheck.Append("SELECT ");
	    				stridcheck.Append("COUNT(1) ");
					stridcheck.Append("FROM ");			
					stridcheck.Append(tablename + " ");
					stridcheck.Append("WHERE ");
		    			stridcheck.Append("[ROWID] = @rowid ");

					// Inserts only when no row with this Rowid exists; a count of 1 or more takes
					// the update branch.
					runinsert = (DbToInt(SqlQuickValue(stridcheck.ToString(),GetWhereValues())) == 0 );
				}
			}
		
            if(runinsert)
            {
                SqlCeParameter[] prms = GetInsertValues();
                // BulkInsert takes a rows-by-parameters array. Here it holds one row, for example
                // [1,4] for the four insert parameters.
                SqlCeParameter[,] ourparams = new SqlCeParameter[1,prms.Length];
			
                int i = 0; 
                foreach(SqlCeParameter prm in prms)
                {
	                ourparams[0,i] = prm;
	                i++;
                }
			
                BulkInsert(ourparams);
                // After an insert, further Update calls throw until KeyIntegrity is set back to
                // true.
                keyintegrity = false;
            }
            else
            {
                SqlCeParameter[] prms = GetUpdateValues();
                SqlCeParameter[,] ourparams = new SqlCeParameter[1,prms.Length];
			
                int i =0;
                foreach(SqlCeParameter prm in prms)
                {
	                ourparams[0,i] = prm;
	                i++;
                }
			
                // GetUpdateValues ends with @rowid, so the WHERE clause targets the same row that
                // was counted above.
                BulkUpdate(ourparams);
            }
		}
			
		/// <summary>
		/// Standard bulk insert in high performance mode, uses the current transaction, returns last identity value
		/// </summary>
		/// <param name="ourparams"></param>
		/// <returns></returns>
		public new object BulkInsert(SqlCeParameter[,] ourparams)
		{
			// Dimension 0 is the row count and dimension 1 the parameters per row. With zero rows
			// nothing is opened and null is returned.
			if(ourparams.GetLength(0)==0)
			{
			        return null;
			}
	
			object opret = null;
			StringBuilder strsql = new StringBuilder();
			strsql.Append("INSERT INTO ");
			strsql.Append(tablename + " ");
			strsql.Append("(");
			strsql.Append(" [Lat_] ");
			strsql.Append(",[Long_] ");
			strsql.Append(",[Name] ");
			strsql.Append(",[ROWID] ");
			strsql.Append(") ");
			strsql.Append("VALUES ");
			strsql.Append("(");
			strsql.Append(" @lat_ ");
			strsql.Append(",@long_ ");
			strsql.Append(",@name ");
			strsql.Append(",@rowid ");
			strsql.Append(")");

    			// Records whether the connection was already open, so that only a connection
    			// opened by this call is closed at the end.
    			bool IsItOpened = (Cn != null && Cn.State == System.Data.ConnectionState.Open);
    		
    			SqlCeCommand Cmd = null;
    			SqlCeTransaction ceTransaction = null;
    			bool transactionstatus = true;
			try
			{
					if (!IsItOpened) { Open(); }
                    // Every row of the array runs inside this one transaction.
                    ceTransaction = Cn.BeginTransaction();
        			Cmd = new System.Data.SqlServerCe.SqlCeCommand(strsql.ToString(), Cn, ceTransaction);
			}
			catch
			{
				// A failure to open, begin or build the command is reported through showexception
				// rather than thrown, and the method returns null.
				if (Cmd != null) { Cmd.Dispose(); }
				if (ceTransaction != null) { ceTransaction.Dispose(); }
				if (!IsItOpened) { Close(); }
    			    showexception("Sql - Could Not Open Db Connection",strsql.ToString());
                	return null;
			}
				
			for (int j = 0; j < ourparams.GetLength(1); j++)
			{
				// Row 0's parameter objects themselves become the command's parameters; later rows
				// only supply values.
				Cmd.Parameters.Add(ourparams[0,j]);
			}
			
			// With several rows the command is prepared once and re-executed for each row. A
			// single row is executed directly and also reads back an identity value.
			if (ourparams.GetLength(0) > 1)
			{
				try
				{
					Cmd.Prepare();
				}
				catch
				{
				if (Cmd != null) { Cmd.Dispose(); }
				if (ceTransaction != null) { ceTransaction.Dispose(); }
				if (!IsItOpened) { Close(); }
    			    showexception("Sql - Could Not Prepare Parameters",strsql.ToString());
                	return opret;
				}
	
				for (int i = 0; i < ourparams.GetLength(0); i++)
				{
					if(i>0)
					{
						for (int j = 0; j < ourparams.GetLength(1); j++)
						{
							// Values are copied by position j, so every row must list its
							// parameters in the same order as row 0, as the Get*Values methods do.
							Cmd.Parameters[j].Value = ourparams[i,j].Value;
						}
					}
					
					try
					{
						Cmd.ExecuteNonQuery();
					}
					catch (SqlCeException ex)
					{
						// After a rollback the remaining rows are not attempted, and the commit
						// below is skipped.
						transactionstatus = false;
						ceTransaction.Rollback();
						showexception(ex,Cmd.CommandText);
						break;
					}
				}
			}
			else
			{
				try
				{
					Cmd.ExecuteNonQuery();
					// Reuses the same command within the same transaction to read @@IDENTITY after
					// the single insert; the multi-row path leaves opret null.
					Cmd.CommandText = "SELECT @@IDENTITY";
					opret = DbToString(Cmd.ExecuteScalar());
				}
				catch (SqlCeException ex)
				{
					// A failed single insert rolls back and is reported, and opret stays null
					// because it is set only after the identity read succeeds.
					transactionstatus = false;
					ceTransaction.Rollback();
					showexception(ex,Cmd.CommandText);
				}
			}
    		
			// Commits only when no execute failed; after a rollback the transaction is just
			// disposed.
			if(transactionstatus)
			{
				if(ceTransaction!=null)ceTransaction.Commit();
			}
			
			if (Cmd != null) { Cmd.Dispose(); }
			if (ceTransaction != null) { ceTransaction.Dispose(); }
			// Closes the connection only if this call opened it, leaving a caller's open
			// connection as it was.
			if (!IsItOpened) { Close(); }

			return opret;
		}

		/// <summary>
		/// Standard bulk update in high performance mode
		/// </summary>
		/// <param name="ourparams"></param>
		public new void BulkUpdate(SqlCeParameter[,] ourparams)
		{
			// Follows the same open, prepare, per-row execute and commit steps as BulkInsert,
			// using the UPDATE text, and returns nothing.
			if(ourparams.GetLength(0)==0)
			{
			        return;
			}
	
			StringBuilder strsql = new StringBuilder();
			strsql.Append("UPDATE ");
			strsql.Append(tablename + " ");
			strsql.Append("SET ");
			strsql.Append(" [Lat_] = @lat_ ");
			strsql.Append(",[Long_] = @long_ ");
			strsql.Append(",[Name] = @name ");
			strsql.Append("WHERE ");
			strsql.Append("[ROWID] = @rowid ");
	
    			bool IsItOpened = (Cn.State == System.Data.ConnectionState.Open);
    		
    			SqlCeCommand Cmd = null;
    			SqlCeTransaction ceTransaction = null;
    			bool transactionstatus = true;
			try
			{
					if (!IsItOpened) { Open(); }
                    ceTransaction = Cn.BeginTransaction();
        			Cmd = new System.Data.SqlServerCe.SqlCeCommand(strsql.ToString(), Cn, ceTransaction);
			}
			catch
			{
				if (Cmd != null) { Cmd.Dispose(); }
				if (ceTransaction != null) { ceTransaction.Dispose(); }
				if (!IsItOpened) { Close(); }
    			    showexception("Sql - Could Not Open Db Connection",strsql.ToString());
                	return;
			}
				
			for (int j = 0; j < ourparams.GetLength(1); j++)
			{
				Cmd.Parameters.Add(ourparams[0,j]);
			}
			
			if (ourparams.GetLength(0) > 1)
			{
				try
				{
					Cmd.Prepare();
				}
				catch
				{
				if (Cmd != null) { Cmd.Dispose(); }
				if (ceTransaction != null) { ceTransaction.Dispose(); }
				if (!IsItOpened) { Close(); }
    			    showexception("Sql - Could Not Prepare Parameters",strsql.ToString());
                	return;
				}
	
				for (int i = 0; i < ourparams.GetLength(0); i++)
				{
					if(i>0)
					{
						for (int j = 0; j < ourparams.GetLength(1); j++)
						{
							Cmd.Parameters[j].Value = ourparams[i,j].Value;
						}
					}
					
					try
					{
						Cmd.ExecuteNonQuery();
					}
					catch (SqlCeException ex)
					{
						// A failing row rolls back the whole batch, undoing rows already updated
						// in this call, and stops the loop.
						transactionstatus = false;
						ceTransaction.Rollback();
						showexception(ex,Cmd.CommandText);
						break;
					}
				}
			}
			else
			{
				try
				{
					Cmd.ExecuteNonQuery();
				}
				catch (SqlCeException ex)
				{
					transactionstatus = false;
					ceTransaction.Rollback();
					showexception(ex,Cmd.CommandText);
				}
			}
    		
			if(transactionstatus)
			{
				if(ceTransaction!=null)ceTransaction.Commit();
			}
			
			if (Cmd != null) { Cmd.Dispose(); }
			if (ceTransaction != null) { ceTransaction.Dispose(); }
			if (!IsItOpened) { Close(); }			
		}
		
		/// <summary>
		/// Standard parameterise, for Insert Sql Commands
		/// </summary>
		/// <returns></returns>
		public SqlCeParameter[] GetInsertValues()
		{
		    ArrayList sqrams = new ArrayList();
		
		    SqlCeParameter sqram = null;
		    sqram = new SqlCeParameter(); //0
		    sqram.ParameterName = "@lat_";
                    sqram.SqlDbType = System.Data.SqlDbType.Decimal;
                    // Latitude and longitude are typed as decimal with precision 18 and scale 4
                    // for the database.
                    sqram.Precision = 18;
                    sqram.Scale = 4;
    		    sqram.Value=lat_;
		    sqrams.Add(sqram);
		    sqram = new SqlCeParameter(); //1
		    sqram.ParameterName = "@long_";
                    sqram.SqlDbType = System.Data.SqlDbType.Decimal;
                    sqram.Precision = 18;
                    sqram.Scale = 4;
    		    sqram.Value=long_;
		    sqrams.Add(sqram);
		    sqram = new SqlCeParameter(); //2
		    sqram.ParameterName = "@name";
                    sqram.SqlDbType = System.Data.SqlDbType.NVarChar;
    		    // Size 100 matches the truncation applied by the Name setter.
    		    sqram.Size = 100;
    		    sqram.Value=name;
		    sqrams.Add(sqram);
		    sqram = new SqlCeParameter(); //3
		    sqram.ParameterName = "@rowid";
                    sqram.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
    		    // The key goes last, matching the position of [ROWID] in the INSERT column list.
    		    sqram.Value=rowid;
		    sqrams.Add(sqram);
		    return (SqlCeParameter[])sqrams.ToArray(typeof(SqlCeParameter));
		}
		
		
		/// <summary>
		/// Standard parameterise, for Update Sql Commands
		/// </summary>
		/// <returns></returns>
		public SqlCeParameter[] GetUpdateValues()
		{
		    ArrayList sqrams = new ArrayList();
		    
			SqlCeParameter sqram = null;
		    sqram = new SqlCeParameter(); //0
		    sqram.ParameterName = "@lat_";
                    sqram.SqlDbType = System.Data.SqlDbType.Decimal;
                    sqram.Precision = 18;
                    sqram.Scale = 4;
    		    sqram.Value=lat_;
		    sqrams.Add(sqram);
		    sqram = new SqlCeParameter(); //1
		    sqram.ParameterName = "@long_";
                    sqram.SqlDbType = System.Data.SqlDbType.Decimal;
                    sqram.Precision = 18;
                    sqram.Scale = 4;
    		    sqram.Value=long_;
		    sqrams.Add(sqram);
		    sqram = new SqlCeParameter(); //2
		    sqram.ParameterName = "@name";
                    sqram.SqlDbType = System.Data.SqlDbType.NVarChar;
    		    sqram.Size = 100;
    		    sqram.Value=name;
		    sqrams.Add(sqram);
		    // Appends @rowid last, giving the order lat_, long_, name, rowid that BulkUpdate's
		    // positional value copy relies on.
		    sqrams.AddRange(GetWhereValues()); //NOTE THE INTENTIONAL ADDRANGE LAZY HACK
		    return (SqlCeParameter[])sqrams.ToArray(typeof(SqlCeParameter));
		}
		
		/// <summary>
		/// Standard parameterise, for Where Sql Commands
		/// </summary>
		/// <returns></returns>
		public SqlCeParameter[] GetWhereValues()
		{
		    // Builds a one-element array holding the Rowid key. Delete, the existence check in
		    // Update and GetUpdateValues all use it.
		    ArrayList sqrams = new ArrayList();
		    
			SqlCeParameter sqram = null;
		    sqram = new SqlCeParameter(); //0
		    sqram.ParameterName = "@rowid";
                    sqram.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
    		    sqram.Value=rowid;
		    sqrams.Add(sqram);
		    return (SqlCeParameter[])sqrams.ToArray(typeof(SqlCeParameter));
		}
		
		/// <summary>
		/// Standard initialise for New() overrides
		/// </summary>
		private void initialise()
		{
		}

	}
}
