using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Data.SqlServerCe;

namespace GPSSampleSmartphone
{  	
	public partial class PoiAggregate:Database
	{	
		private string tablename = "POI";
	
		public PoiAggregate()
		{ 
			initialise(); 
		}
		    	
		/// <summary>
		/// Checks table actually exists or throws an exception
		/// </summary>
		/// <returns></returns>
		public bool DoesTableExist()
		{		
			return DoesTableExist(tablename);
		}
		
		/// <summary>
		/// Runs a bulk Insert Operation
		/// </summary>
		/// <param name="dta"></param>
		public void BulkInsert(Poi[] dta)
		{
			bulk_operation(dta,true);
		}

		/// <summary>
		/// Runs a bulk Update Operation
		/// </summary>
		/// <param name="dta"></param>
		public void BulkUpdate(Poi[] dta)
		{
			bulk_operation(dta,false);
		}

		/// <summary>
		/// Null or empty input does nothing. Every record goes into one parameter array, and the
		/// whole batch runs through the last record's own BulkInsert or BulkUpdate.
		/// </summary>
		private void bulk_operation(Poi[] dta,bool isinsert)
		{
			if(dta == null)
			{
				return;
			}
			
			if(dta.Length == 0)
			{
				return;
			}
			
			SqlCeParameter[,] ourparams = null;
			int mycounter = 0;
			foreach(Poi o in dta)
			{
				SqlCeParameter[] prms = isinsert ? o.GetInsertValues() : o.GetUpdateValues();
				// The array is sized from the first record's parameter count, which assumes every
				// record returns the same number.
				if(mycounter==0)ourparams = new SqlCeParameter[dta.Length,prms.Length];
				for(int i=0;i<prms.Length;i++)
				{
					ourparams[mycounter,i]=prms[i];
				}
				mycounter++;
				
				// The batch runs only once, after the last record has been added.
				if (mycounter==dta.Length)
				{
					if (isinsert)
					{
						o.BulkInsert(ourparams);
					}
					else
					{
						o.BulkUpdate(ourparams);
					}
				}
			}
		}
		
		/// <summary>
		/// Runs a very quick check to see if there are any differences in the database since last communicating with server
		/// </summary>
		/// <returns></returns>
		public bool AnyRowsToUpload()
		{
			if(!DoesTableExist())
			{
				throw new Exception("Table " + tablename + " Does Not Exist");
			}
		
    		StringBuilder strsql = new StringBuilder();
			// The first row holds the table's highest generation values; the second row holds the
			// generations stored in the subscription.
			strsql.Append("SELECT MAX(__sysIG),MAX(__sysCG) ");
			strsql.Append("FROM ");
			strsql.Append(tablename + " ");
			strsql.Append("UNION ALL ");
			strsql.Append("SELECT LastUploadedGen,SentGen80 ");
			strsql.Append("FROM ");
			strsql.Append("__sysMergeSubscriptions");
				    
		    
		    SqlCeDataReader objresult = Sql(strsql.ToString());
		    int sentig = 0;
		    int sentcg = 0;
		    int uploadedig = 0;
		    int uploadedcg = 0;
		    if(objresult!=null) 
			{
			    if(objresult.Read())
			    {
				    sentig =DbToInt(objresult[0]);
				    sentcg =DbToInt(objresult[1]);
				    // The result of the second Read is not checked; if there is no second row, the
				    // values read here may not be valid.
				    objresult.Read();
				    uploadedig =DbToInt(objresult[0]);
				    uploadedcg =DbToInt(objresult[1]);
			    }
				objresult.Dispose();
				objresult.Close();
			}
	
			// Returns true when either generation in the table is greater than the uploaded value.
			return (sentig>uploadedig || sentcg>uploadedig);
		}
		
		/// <summary>
		/// Counts the rows in the current table
		/// </summary>
		/// <returns></returns>
		public int Count()
		{
			if(!DoesTableExist())
			{
				throw new Exception("Table " + tablename + " Does Not Exist");
			}

    		StringBuilder strsql = new StringBuilder();
			strsql.Append("SELECT ");
	    	    	strsql.Append("COUNT(1) ");
			strsql.Append("FROM ");
			strsql.Append(tablename + " ");
			return DbToInt(SqlQuickValue(strsql.ToString()));
		}

	    /// <summary>
	    /// Get a single row by primary key
	    /// </summary>
	    /// <param name="rowid"></param>
		/// <returns></returns>
		public Poi[] GetSingular(System.Guid rowid)
		{
    		StringBuilder strsql = new StringBuilder();
			strsql.Append("WHERE ");
			strsql.Append("[ROWID] = @rowid ");
			SqlCeParameter prm = new SqlCeParameter();
			prm.ParameterName = "@rowid";
			prm.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
			prm.Value = rowid;
			return runsql(strsql.ToString(), new SqlCeParameter[] { prm });
		}

	    /// <summary>
	    /// Get all rows from the current table
	    /// </summary>
		/// <returns></returns>
		public Poi[] GetAll()
		{
			return runsql("");
		}

	    /// <summary>
	    /// Standard initialise for New() overrides
	    /// </summary>
		private void initialise()
		{
		}

		/// <summary>
		/// Run a bespoke SQL statement, looks for "SELECT" in the passed string to indicate creating the full select section
		/// </summary>
		/// <param name="strsql"></param>
		/// <returns></returns>
		private Poi[] runsql(string strsql)
		{
			return runsql(strsql,null);
		}	
		    	
		/// <summary>
		/// Run a bespoke SQL statement, with parameters, looks for "SELECT" in the passed string to indicate creating the full select section
		/// </summary>
		/// <param name="strsql"></param>
		/// <param name="prms"></param>
		/// <returns></returns>
		private Poi[] runsql(string strsql,SqlCeParameter[] prms)
		{
			if(!DoesTableExist())
			{
				throw new Exception("Table " + tablename + " Does Not Exist");
			}
			
		    SqlCeResultSet objresult = null;
		    ArrayList objarray = new ArrayList();
		    Poi publicobject = null;
		    // An empty string reads the whole table directly. Any other string that does not start
		    // with SELECT is treated as a clause added after the standard column list.
		    if(strsql.Length>0)
		    {
    		    StringBuilder strsql2 = new StringBuilder();
		        if(!strsql.ToUpper().StartsWith("SELECT"))
		        {
		            strsql2.Append("SELECT ");
		            strsql2.Append("runsql.[Lat_], runsql.[Long_], runsql.[Name], runsql.[ROWID] ");
					strsql2.Append("FROM " + tablename + " as runsql ");
		        }
				strsql2.Append(strsql);
		        objresult = Sql(strsql2.ToString(),prms);
		    }
			else
			{
		        objresult = SqlTableDirect(tablename);
			}
           	
           	if(objresult != null)
           	{
				while (objresult.Read())
				{
				    decimal aLat_ = DbToDecimal(objresult["Lat_"]);
				    decimal aLong_ = DbToDecimal(objresult["Long_"]);
				    string aName = DbToString(objresult["Name"]);
				    // Parses the key from its text form, so a null ROWID would throw here.
				    System.Guid aRowid = new System.Guid(objresult["ROWID"].ToString());
					publicobject = new Poi(aLat_, aLong_, aName, aRowid);
					objarray.Add(publicobject);
		            		publicobject = null;
				}
				objresult.Close();
				objresult.Dispose();
		    }
			// Closes the connection after every call, even when the caller had opened it before.
			Close();
			return (Poi[])objarray.ToArray(typeof(Poi));
		}
		
	}
}
