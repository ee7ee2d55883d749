/*
 * Maps one row of the Recipients table in a SQL Server CE database to an object and writes it
 * back. Update looks up the row's ROWID and sends it to BulkInsert or BulkUpdate. Both take a
 * two-dimensional parameter array in which each first index is one row, so a batch built elsewhere
 * goes through the same code. The Get*Values methods build those rows from the current fields,
 * with names matching the placeholders in the SQL text. The connection comes from the Database
 * base class; each write opens it only if it was closed and closes it again afterwards.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Data.SqlServerCe;
using System.Collections;
using System.Text;

namespace GPSSampleSmartphone
{

	public class Recipients: GPSSampleSmartphone.Database, IDisposable
	{
		/// <summary>
		/// Table name spliced into every SQL string this class builds.
		/// </summary>
		private string tablename = "Recipients";
		private string email = string.Empty;
		private string fileas = string.Empty;
		private Int32 pos = 0;
		private Guid rowid = Guid.Empty;
		/// <summary>
		/// Update sets this false after an insert; while it is false, Update throws until a caller
		/// sets KeyIntegrity back to true.
		/// </summary>
		private bool keyintegrity = true;

		public bool KeyIntegrity
		{
			get { return keyintegrity; }
			set { keyintegrity = value; }
		}

		public string Email
		{
			get { return email; }
			set 
			{ 
				// Values longer than 100 characters are cut to the first 100, the same size given
				// to the @email parameter.
				email = value; 
				if (email.Length > 100)
				{
					email = email.Substring(0,100);
				}
			}
		}

		public string Fileas
		{
			get { return fileas; }
			set 
			{ 
				// Cut to 100 characters like Email, the size given to the @fileas parameter.
				fileas = value; 
				if (fileas.Length > 100)
				{
					fileas = fileas.Substring(0,100);
				}
			}
		}

		public Int32 Pos
		{
			get { return pos; }
			set { pos = value; }
		}

		public Guid Rowid
		{
			get { return rowid; }
			set { rowid = value; }
		}


		public Recipients()
		{
			initialise();
		}

		/// <summary>
		/// Assigns the fields directly, so the setters' 100-character cut is not applied here.
		/// </summary>
		public Recipients(string email,string fileas,Int32 pos,Guid rowid)
		{
			initialise();
			this.email = email;
			this.fileas = fileas;
			this.pos = pos;
			this.rowid = rowid;
		}

		private bool disposed = false;
		
		public new void Dispose() 
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// The body runs once; after disposed is set, later calls do nothing and do not reach the
		/// base class's Dispose again.
		/// </summary>
		public new void Dispose( Boolean disposing ) 
		{
			if ( !disposed ) 
			{
				if ( disposing ) 
				{
				}
				
				// Release your own unmanaged resources here.
				// You should not access any references to managed objects here
				// since the object might have been finalized already.

				disposed = true;
            
				// If it is available, make the call to the base class's Dispose(Boolean) method
				base.Dispose( disposing );
			}
		}
		/// <summary>
		/// The finalizer passes false, so only the unmanaged-resource path runs.
		/// </summary>
		~Recipients()
		{
			Dispose(false);
		}

		/// <summary>
		/// Deletes the row whose ROWID equals Rowid, using the single parameter from
		/// GetWhereValues.
		/// </summary>
		public new void Delete()
		{
			StringBuilder s = new StringBuilder();
			s.Append("DELETE FROM " + tablename + " ");
			s.Append("WHERE ");
			s.Append("[ROWID] = @rowid ");
			SqlExecute(s.ToString(), this.GetWhereValues());
		}

		public void Update()
		{
			if (!keyintegrity) throw new Exception("Recipients key integrity error, a previous insert operation occured without the class being updated with all key field values.");
			// An empty Rowid skips the lookup and always inserts; otherwise a COUNT of 0 for that
			// ROWID means insert, and any other count means update.
			bool doinsert = true;
			StringBuilder s = new StringBuilder();
			if (rowid != System.Guid.Empty)
			{
				s.Append("SELECT ");
				s.Append("COUNT(1) ");
				s.Append("FROM ");
				s.Append(tablename + " ");
				s.Append("WHERE ");
				s.Append("[ROWID] = @rowid ");
				doinsert = (Database.DbToInt(SqlQuickValue(s.ToString(), this.GetWhereValues()))==0);
			}
			if (doinsert) 
			{
				SqlCeParameter[] prms = this.GetInsertValues();
				// Wraps the flat parameter list as a 1 by N array, one row, so the single-row
				// branch of BulkInsert runs.
				SqlCeParameter[,] ourparams = new SqlCeParameter[1,prms.Length];
				int i = 0;
				foreach(SqlCeParameter prm in prms)
				{
					ourparams[0,i] = prm;
					i = i + 1;
				}
				this.BulkInsert(ourparams);
				keyintegrity = false;
			}
			else
			{
				SqlCeParameter[] prms = this.GetUpdateValues();
				SqlCeParameter[,] ourparams = new SqlCeParameter[1,prms.Length];
				int i = 0;
				foreach(SqlCeParameter prm in prms)
				{
					ourparams[0,i] = prm;
					i = i + 1;
				}
				this.BulkUpdate(ourparams);
			}
		}

		public object BulkInsert(SqlCeParameter[,] ourparams)
		{
			object identity = null;
			// An array with zero rows returns null without touching the connection.
			if (ourparams.GetLength(0) == 0) return identity;
			StringBuilder s = new StringBuilder();
			s.Append("INSERT INTO ");
			s.Append(tablename + " ");
			s.Append("(");
			s.Append(" [Email] ");
			s.Append(",[FileAs] ");
			s.Append(",[POS] ");
			s.Append(",[ROWID] ");
			s.Append(") ");
			s.Append("VALUES ");
			s.Append("(");
			s.Append(" @email ");
			s.Append(",@fileas ");
			s.Append(",@pos ");
			s.Append(",@rowid ");
			s.Append(")");
			// Remembers whether the connection was already open, so the method closes it at the
			// end only if it opened it itself.
			bool wasopen = (Cn != null && Cn.State == ConnectionState.Open);
			SqlCeCommand cmd = null;
			SqlCeTransaction transaction = null;
			bool committransaction = true;
			try
			{
				if(!(wasopen)) this.Open();
				transaction = Cn.BeginTransaction();
				cmd = new SqlCeCommand(s.ToString(), Cn, transaction);
			}
			catch
			{
				// If opening, starting the transaction or creating the command throws, whatever
				// was created is released, showexception reports it and null is returned.
				if(cmd != null) cmd.Dispose();
				if(transaction != null) transaction.Dispose();
				if(!(wasopen)) this.Close();
				showexception("Sql - Could Not Open Db Connection", s.ToString());
				return null;
			}
			for(int i = 0; i < ourparams.GetLength(1); i++)
			{
				cmd.Parameters.Add(ourparams[0,i]);
			}
			// Several rows: prepare once, then run per row. Example: a 3 by 4 array runs three
			// inserts, reusing row 0's four parameter objects with the values of rows 1 and 2.
			if (ourparams.GetLength(0) > 1)
			{
				try
				{
					cmd.Prepare();
				}
				catch
				{
					if(cmd != null) cmd.Dispose();
					if(transaction != null) transaction.Dispose();
					if(!(wasopen)) this.Close();
					showexception("Sql - Could Not Prepare Parameters", s.ToString());
					return identity;
				}
				for(int j = 0; j < ourparams.GetLength(0); j++)
				{
					if(j > 0)
					{
						for(int i = 0; i < ourparams.GetLength(1); i++)
						{
							cmd.Parameters[i].Value = ourparams[j,i].Value;
						}
					}
					try
					{
						cmd.ExecuteNonQuery();
					}
					catch (System.Data.SqlServerCe.SqlCeException ex)
					{
						// After a failure the transaction is rolled back and the loop ends, so
						// later rows do not run; nothing is committed.
						committransaction = false;
						transaction.Rollback();
						showexception(ex, cmd.CommandText);
						break;
					}
				}
			}
			else
			{
				try
				{
					// One row: after the insert the same command reads @@IDENTITY inside the same
					// transaction.
					cmd.ExecuteNonQuery();
					cmd.CommandText = "SELECT @@IDENTITY";
					identity = DbToString(cmd.ExecuteScalar());
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					// The rollback clears committransaction, so the commit below is skipped.
					committransaction = false;
					transaction.Rollback();
					showexception(ex, cmd.CommandText);
				}
			}
			// Commits only when no row failed, then releases the command, the transaction and, if
			// it was opened here, the connection.
			if(committransaction) if(transaction != null) transaction.Commit();
			if(cmd != null) cmd.Dispose();
			if(transaction != null) transaction.Dispose();
			if(!(wasopen)) this.Close();
			return identity;
		}

		/// <summary>
		/// Batches like BulkInsert but runs an UPDATE keyed on ROWID and returns nothing. Each row
		/// must follow the GetUpdateValues order email, fileas, pos, rowid, because later rows are
		/// copied into row 0's parameters by position.
		/// </summary>
		public void BulkUpdate(SqlCeParameter[,] ourparams)
		{
			if (ourparams.GetLength(0) == 0) return;
			StringBuilder s = new StringBuilder();
			s.Append("UPDATE ");
			s.Append(tablename + " ");
			s.Append("SET ");
			s.Append(" [Email] = @email ");
			s.Append(",[FileAs] = @fileas ");
			s.Append(",[POS] = @pos ");
			s.Append("WHERE ");
			s.Append("[ROWID] = @rowid ");
			bool wasopen = (Cn.State == ConnectionState.Open);
			SqlCeCommand cmd = null;
			SqlCeTransaction transaction = null;
			bool committransaction = true;
			try
			{
				if(!(wasopen))this.Open();
				transaction = Cn.BeginTransaction();
				cmd = new SqlCeCommand(s.ToString(), Cn, transaction);
			}
			catch
			{
				if(cmd != null) cmd.Dispose();
				if(transaction != null) transaction.Dispose();
				if(!(wasopen)) this.Close();
				showexception("Sql - Could Not Open Db Connection", s.ToString());
				return;
			}
			for(int i = 0; i < ourparams.GetLength(1); i++)
			{
				cmd.Parameters.Add(ourparams[0,i]);
			}
			if (ourparams.GetLength(0) > 1)
			{
				try
				{
					cmd.Prepare();
				}
				catch
				{
					if(cmd != null) cmd.Dispose();
					if(transaction != null) transaction.Dispose();
					if(!(wasopen)) this.Close();
					showexception("Sql - Could Not Prepare Parameters", s.ToString());
					return;
				}
				// Row 0 runs with its own parameter objects; each later row overwrites their
				// values first, and a failing row rolls back the whole batch and ends the loop.
				for(int j = 0; j < ourparams.GetLength(0); j++)
				{
					if(j > 0)
					{
						for(int i = 0; i < ourparams.GetLength(1); i++)
						{
							cmd.Parameters[i].Value = ourparams[j,i].Value;
						}
					}
					try
					{
						cmd.ExecuteNonQuery();
					}
					catch (System.Data.SqlServerCe.SqlCeException ex)
					{
						committransaction = false;
						transaction.Rollback();
						showexception(ex, cmd.CommandText);
						break;
					}
				}
			}
			else
			{
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					committransaction = false;
					transaction.Rollback();
					showexception(ex, cmd.CommandText);
				}
			}
			if(committransaction) if(transaction != null) transaction.Commit();
			if(cmd != null) cmd.Dispose();
			if(transaction != null) transaction.Dispose();
			if(!(wasopen)) this.Close();
		}

		/// <summary>
		/// Builds the four insert parameters from the current fields; the order email, fileas, pos,
		/// rowid is what BulkInsert relies on when it copies later rows by index.
		/// </summary>
		public SqlCeParameter[] GetInsertValues()
		{
			System.Collections.ArrayList p = new System.Collections.ArrayList();
			SqlCeParameter dp = null;
			dp = new SqlCeParameter();
			dp.ParameterName = "@email";
			dp.SqlDbType = System.Data.SqlDbType.NVarChar;
			dp.Size = 100;
			dp.Value = this.email;
			p.Add(dp);
			dp = new SqlCeParameter();
			dp.ParameterName = "@fileas";
			dp.SqlDbType = System.Data.SqlDbType.NVarChar;
			dp.Size = 100;
			dp.Value = this.fileas;
			p.Add(dp);
			dp = new SqlCeParameter();
			dp.ParameterName = "@pos";
			dp.SqlDbType = System.Data.SqlDbType.Int;
			dp.Precision = 10;
			dp.Value = this.pos;
			p.Add(dp);
			dp = new SqlCeParameter();
			dp.ParameterName = "@rowid";
			dp.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
			dp.Value = this.rowid;
			p.Add(dp);
			return (SqlCeParameter[]) p.ToArray(typeof(SqlCeParameter));
		}

		public SqlCeParameter[] GetUpdateValues()
		{
			System.Collections.ArrayList p = new System.Collections.ArrayList();
			SqlCeParameter dp = null;
			dp = new SqlCeParameter();
			dp.ParameterName = "@email";
			dp.SqlDbType = System.Data.SqlDbType.NVarChar;
			dp.Size = 100;
			dp.Value = this.email;
			p.Add(dp);
			dp = new SqlCeParameter();
			dp.ParameterName = "@fileas";
			dp.SqlDbType = System.Data.SqlDbType.NVarChar;
			dp.Size = 100;
			dp.Value = this.fileas;
			p.Add(dp);
			dp = new SqlCeParameter();
			dp.ParameterName = "@pos";
			dp.SqlDbType = System.Data.SqlDbType.Int;
			dp.Precision = 10;
			dp.Value = this.pos;
			p.Add(dp);
			p.AddRange(this.GetWhereValues());
			return (SqlCeParameter[]) p.ToArray(typeof(SqlCeParameter));
		}

		public SqlCeParameter[] GetWhereValues()
		{
			System.Collections.ArrayList p = new System.Collections.ArrayList();
			SqlCeParameter dp = null;
			dp = new SqlCeParameter();
			dp.ParameterName = "@rowid";
			dp.SqlDbType = System.Data.SqlDbType.UniqueIdentifier;
			dp.Value = this.rowid;
			p.Add(dp);
			return (SqlCeParameter[]) p.ToArray(typeof(SqlCeParameter));
		}

		private void initialise()
		{
		}

		/// <summary>
		/// Builds a DataGrid style for a Recipients[] source with four columns bound to the public
		/// property names. Each is 60 units wide scaled for dpi by Core.ResolutionScale and shows
		/// N/A for null.
		/// </summary>
		public static DataGridTableStyle GridStyle(Int32 dpi)
		{
			System.Windows.Forms.DataGridTableStyle t = new DataGridTableStyle();
			t.MappingName = "Recipients[]";
			System.Windows.Forms.DataGridColumnStyle c = null;
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Email";
			c.HeaderText = "Email";
			c.Width = Core.ResolutionScale(60, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Fileas";
			c.HeaderText = "FileAs";
			c.Width = Core.ResolutionScale(60, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Pos";
			c.HeaderText = "POS";
			c.Width = Core.ResolutionScale(60, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Rowid";
			c.HeaderText = "ROWID";
			c.Width = Core.ResolutionScale(60, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c.Dispose();
			return t;
		}

		/// <summary>
		/// Two-column variant: Fileas under the heading Name first, then Email, each 80 units
		/// scaled for dpi.
		/// </summary>
		public static DataGridTableStyle GridStyle1(Int32 dpi)
		{
			System.Windows.Forms.DataGridTableStyle t = new DataGridTableStyle();
			t.MappingName = "Recipients[]";
			System.Windows.Forms.DataGridColumnStyle c = null;
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Fileas";
			c.HeaderText = "Name";
			c.Width = Core.ResolutionScale(80, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c = new System.Windows.Forms.DataGridTextBoxColumn();
			c.MappingName = "Email";
			c.HeaderText = "Email";
			c.Width = Core.ResolutionScale(80, dpi);
			c.NullText = "N/A";
			t.GridColumnStyles.Add(c);
			c.Dispose();
			return t;
		}

	}

}
