/*
 * Reads and batch-writes Recipients rows as Recipients objects. A bulk write puts each object's
 * parameter list into one two-dimensional array and hands it to the last object's BulkInsert or
 * BulkUpdate, so the whole batch runs in a single transaction. Queries go through runsql, which
 * turns a WHERE or ORDER BY tail into a full SELECT, or reads the table directly for an empty
 * string, and builds one Recipients per row. The count, upload check and query methods throw an
 * Exception if the table is missing.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections;
using System.Text;

namespace GPSSampleSmartphone
{
	public class RecipientsAggregate: GPSSampleSmartphone.Database
	{
		private string tablename = "Recipients";

		public RecipientsAggregate()
		{
			this.initialise();
		}

		public bool DoesTableExist()
		{
			return DoesTableExist(tablename);
		}

		public void BulkInsert(Recipients[] dta)
		{
			this.bulk_operation(dta, true);
		}

		public void BulkUpdate(Recipients[] dta)
		{
			this.bulk_operation(dta, false);
		}

		/// <summary>
		/// Returns at once for a null or empty array. The array is sized from the first record, so
		/// every record must give the same parameter count. Example: 3 records of 4 parameters fill
		/// a 3 by 4 array, which is passed on only at the third record.
		/// </summary>
		private void bulk_operation(Recipients[] dta, bool isinsert)
		{
			if (dta == null) return;
			if (dta.Length == 0) return;
			SqlCeParameter[,] ourparams = null;
			int i = 0;
			foreach(Recipients rec in dta)
			{
				//get the update or insert values
				SqlCeParameter[] prms = isinsert?rec.GetInsertValues():rec.GetUpdateValues();
				if (i == 0)
				{
					ourparams = new SqlCeParameter[dta.Length,prms.Length];
				}
				for(int j = 0; j < prms.Length; j++)
				{
					ourparams[i,j] = prms[j];				
				}
				i = i + 1;
				if (i == dta.Length)
				{
					if(isinsert) rec.BulkInsert(ourparams); else rec.BulkUpdate(ourparams);
				}
			}
		}

		/// <summary>
		/// UNION ALL yields two rows: the table's highest __sysIG and __sysCG, then LastUploadedGen
		/// and SentGen80 from __sysMergeSubscriptions. The result is true when either of the first
		/// two values exceeds LastUploadedGen. If no row can be read, all four stay 0 and the
		/// result is false.
		/// </summary>
		public bool AnyRowsToUpload()
		{
			if (!DoesTableExist()) throw new Exception("Table " + tablename + " Does Not Exist");
			StringBuilder s = new StringBuilder();
			s.Append("SELECT MAX(__sysIG),MAX(__sysCG) "); 
			s.Append("FROM "); 
			s.Append(tablename + " "); 
			s.Append("UNION ALL ");
			s.Append("SELECT LastUploadedGen,SentGen80 "); 
			s.Append("FROM "); 
			s.Append("__sysMergeSubscriptions");
			SqlCeDataReader cursor = base.Sql(s.ToString());
			int deviceig = 0;
			int devicecg = 0;
			int desktopig = 0;
			int desktopcg = 0;
			if (cursor != null)
			{
				if(cursor.Read())
				{
					deviceig = Database.DbToInt(cursor[0]); //device ig
					devicecg = Database.DbToInt(cursor[1]); //device cg
					cursor.Read();
					desktopig = Database.DbToInt(cursor[0]); //lastuploaded gen
					desktopcg = Database.DbToInt(cursor[1]); //desktop cg
				}
				cursor.Dispose();
				cursor.Close();
			}
			return ((deviceig > desktopig) || (devicecg > desktopig));
		}

		public int Count()
		{
			if (!DoesTableExist()) throw new Exception("Table " + tablename + " Does Not Exist");
			StringBuilder s = new StringBuilder();
			s.Append("SELECT "); 
			s.Append("COUNT(1) "); 
			s.Append("FROM "); 
			s.Append(tablename + " "); 
			return Database.DbToInt(base.SqlQuickValue(s.ToString()));
		}

		public Recipients[] GetSingular(Guid rowid)
		{
			StringBuilder s = new StringBuilder();
			s.Append("WHERE ");
			s.Append("[ROWID] = @rowid ");
			SqlCeParameter dp = new SqlCeParameter();
			dp.ParameterName = "@rowid";
			dp.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
			dp.Value = rowid;
			return this.runsql(s.ToString(), new SqlCeParameter[] { dp });
		}
	
		public Recipients[] GetAll()
		{
			return this.runsql("");
		}

		private void initialise()
		{
		}

		private Recipients[] runsql(string strsql)
		{
			return this.runsql(strsql,null);
		}

		/// <summary>
		/// A tail such as " ORDER BY [POS]" does not start with SELECT (checked in upper case), so
		/// the four-column select aliased runsql is put in front of it. A string that already
		/// starts with SELECT runs as given, and an empty string opens the table directly.
		/// </summary>
		private Recipients[] runsql(string strsql, SqlCeParameter[] prms)
		{
			if (!DoesTableExist()) throw new Exception("Table " + tablename + " Does Not Exist");
			SqlCeResultSet cursor = null;
			ArrayList dta = new ArrayList();
			Recipients rec = null;
			if (strsql.Length != 0)
			{
				StringBuilder s = new StringBuilder();
				if (!(strsql.ToUpper().StartsWith("SELECT")))
				{
					s.Append("SELECT ");
					s.Append("runsql.[Email], runsql.[FileAs], runsql.[POS], runsql.[ROWID] ");
					s.Append("FROM ");
					s.Append(tablename + " as runsql ");
				}
				s.Append(strsql);
				cursor = base.Sql(s.ToString(), prms);
			}
			else
			{
				cursor = base.SqlTableDirect(tablename);
			}
			if (cursor != null)
			{
				while(cursor.Read())
				{
					string email = Database.DbToString(cursor["Email"]);
					string fileas = Database.DbToString(cursor["FileAs"]);
					Int32 pos = Database.DbToInt(cursor["POS"]);
					// ROWID is turned into a Guid through its string form.
					Guid rowid = new Guid(cursor["ROWID"].ToString());
					rec = new Recipients(email, fileas, pos, rowid);
					dta.Add(rec);
					rec = null;
				}
				cursor.Close();
				cursor.Dispose();
			}
			// The base connection is closed after the read, whether or not a cursor came back.
			base.Close();
			return (Recipients[]) dta.ToArray(typeof(Recipients));
		}

		public Recipients[] GetAllOrdered()
		{
			return this.runsql(" ORDER BY [POS]");
		}
	}

}
