/*
 * Manages an ordered recipient list shown in a grid. Records can come from a picked contact or
 * from a blank record filled in through frmeditrecipiant, and they can be edited, deleted and
 * moved up or down. Moving a row swaps the Pos values of two neighbouring rows. Each change is
 * saved on the record itself, then get_data reloads recs through GetAllOrdered, so array index
 * equals row number and the last row has the highest Pos. button_handler recomputes which commands
 * are enabled after every reload and cursor move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsMobile.Forms;

namespace GPSSampleSmartphone
{
	public class frmmanagerecipiants : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuback;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuaddnew;
		private System.Windows.Forms.MenuItem mnudelete;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem mnumoveup;
		private System.Windows.Forms.MenuItem menumovedown;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.MenuItem mnuedit;
		private System.Windows.Forms.MenuItem mnuaddnewblank;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuback = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuaddnew = new System.Windows.Forms.MenuItem();
			this.mnudelete = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mnumoveup = new System.Windows.Forms.MenuItem();
			this.menumovedown = new System.Windows.Forms.MenuItem();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.mnuedit = new System.Windows.Forms.MenuItem();
			this.mnuaddnewblank = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuback);
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// mnuback
			// 
			this.mnuback.Text = "Back";
			this.mnuback.Click += new System.EventHandler(this.mnuback_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.mnuaddnew);
			this.menuItem1.MenuItems.Add(this.mnuaddnewblank);
			this.menuItem1.MenuItems.Add(this.mnuedit);
			this.menuItem1.MenuItems.Add(this.mnudelete);
			this.menuItem1.MenuItems.Add(this.menuItem7);
			this.menuItem1.MenuItems.Add(this.mnumoveup);
			this.menuItem1.MenuItems.Add(this.menumovedown);
			this.menuItem1.Text = "Options";
			// 
			// mnuaddnew
			// 
			this.mnuaddnew.Text = "Add Contact";
			this.mnuaddnew.Click += new System.EventHandler(this.mnuaddnew_Click);
			// 
			// mnudelete
			// 
			this.mnudelete.Text = "Delete";
			this.mnudelete.Click += new System.EventHandler(this.mnudelete_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "-";
			// 
			// mnumoveup
			// 
			this.mnumoveup.Text = "Move Up";
			this.mnumoveup.Click += new System.EventHandler(this.mnumoveup_Click);
			// 
			// menumovedown
			// 
			this.menumovedown.Text = "Move Down";
			this.menumovedown.Click += new System.EventHandler(this.menumovedown_Click);
			// 
			// dataGrid1
			// 
			this.dataGrid1.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.dataGrid1.Location = new System.Drawing.Point(3, 8);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.RowHeadersVisible = false;
			this.dataGrid1.Size = new System.Drawing.Size(170, 155);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			// 
			// mnuedit
			// 
			this.mnuedit.Text = "Edit";
			this.mnuedit.Click += new System.EventHandler(this.mnuedit_Click);
			// 
			// mnuaddnewblank
			// 
			this.mnuaddnewblank.Text = "Add New";
			this.mnuaddnewblank.Click += new System.EventHandler(this.mnuaddnewblank_Click);
			// 
			// frmmanagerecipiants
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.dataGrid1);
			this.Menu = this.mainMenu1;
			this.Name = "frmmanagerecipiants";
			this.Text = "Recipiants";
			this.Load += new System.EventHandler(this.frmmanagerecipiants_Load);
			this.ResumeLayout(false);
		}
		#endregion
		
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Empty rather than null so that Length checks work before the first load.
		/// </summary>
		Recipients[] recs = new Recipients[0];
		public bool HaveRecipiants
		{
			get { return recs.Length > 0; }
		}
		public frmmanagerecipiants()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void mnuback_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void mnuaddnew_Click(object sender, System.EventArgs e)
		{
			ChooseContactDialog dlg = new ChooseContactDialog();
			DialogResult dr = dlg.ShowDialog();
			if( dr != DialogResult.OK )
			{
				// The contact dialog is disposed on both the cancel path and the OK path.
				dlg.Dispose();
				return;
			}
			// The contact fields are read before the dialog is disposed.
			string fileas = dlg.SelectedContact.FileAs;
			string email = dlg.SelectedContact.Email1Address;
			dlg.Dispose();
			Recipients r = new Recipients();
			r.Rowid = Guid.NewGuid();
			r.Email = email;
			r.Fileas = fileas;
			// Appends to the end of the order: one past the last Pos, which after a delete can be
			// higher than the count.
			r.Pos = recs.Length == 0 ? 0 : recs[recs.Length - 1].Pos + 1;
			r.Update();
			get_data();
			// The new record has the highest Pos, so after the ordered reload it is the last row.
			dataGrid1.Select( recs.Length - 1 );
		}


		private void frmmanagerecipiants_Load(object sender, System.EventArgs e)
		{
			dataGrid1.TableStyles.Clear();
			int dpi = Core.DPI(this);
			dataGrid1.TableStyles.Add( Recipients.GridStyle1(dpi) );

			get_data();
			if( recs.Length > 0 )
			{
				dataGrid1.Select(0);
			}
			button_handler();
		}
		void get_data()
		{
			Cursor.Current = Cursors.WaitCursor;
			Application.DoEvents();
			RecipientsAggregate ag = new RecipientsAggregate();
			recs = ag.GetAllOrdered();
			ag.Dispose();
			if( recs.Length > 0 )
			{
				dataGrid1.DataSource = recs;
				dataGrid1.Visible = true;
			}
			else
			{
				dataGrid1.Visible = false;
			}
			button_handler();
			Cursor.Current = Cursors.Default;
		}

		private void mnudelete_Click(object sender, System.EventArgs e)
		{
			int row = dataGrid1.CurrentCell.RowNumber;
			recs[row].Delete();
			get_data();
		}

		private void mnumoveup_Click(object sender, System.EventArgs e)
		{
			int row = dataGrid1.CurrentCell.RowNumber;
			// Swaps Pos with the row above. For example, row 2 with Pos 5 and row 1 with Pos 3 end
			// up as Pos 3 and Pos 5, and the reload shows them swapped. The set of Pos values,
			// gaps included, stays the same. Needs row > 0, which button_handler ensures by
			// disabling Move Up on the first row.
			int pos = recs[row].Pos;
			recs[row].Pos = recs[row-1].Pos;
			recs[row].Update();
			recs[row-1].Pos = pos;
			recs[row-1].Update();
			get_data();
		}

		private void menumovedown_Click(object sender, System.EventArgs e)
		{
			int row = dataGrid1.CurrentCell.RowNumber;
			// Same swap with the row below. Needs row + 1 < recs.Length, which button_handler
			// ensures by disabling Move Down on the last row.
			int pos = recs[row].Pos;
			recs[row].Pos = recs[row+1].Pos;
			recs[row].Update();
			recs[row+1].Pos = pos;
			recs[row+1].Update();
			get_data();
		}

		private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
		{
			button_handler();
		}

		void button_handler()
		{
			if( recs.Length == 0 )
			{
				mnumoveup.Enabled =false;
				mnudelete.Enabled = false;
				mnuedit.Enabled = false;
				menumovedown.Enabled =false;
				return;
			}

			int row = dataGrid1.CurrentCell.RowNumber;
			dataGrid1.Select(row);
			mnudelete.Enabled = true;
			mnuedit.Enabled = true;
			// With three recipients, row 0 allows only Move Down, row 2 only Move Up, and row 1
			// both. With one recipient, neither move is enabled.
			mnumoveup.Enabled =	row>0;
			menumovedown.Enabled = !(row+1 == recs.Length);
		}

		private void mnuedit_Click(object sender, System.EventArgs e)
		{
			int row = dataGrid1.CurrentCell.RowNumber;
			frmeditrecipiant dlg = new frmeditrecipiant();
			dlg.Rec = recs[row];
			DialogResult dr = dlg.ShowDialog();
			dlg.Dispose();
			if( dr == DialogResult.OK )
				get_data();
		}

		private void mnuaddnewblank_Click(object sender, System.EventArgs e)
		{
			frmeditrecipiant dlg = new frmeditrecipiant();
			Recipients r =new Recipients();
			// The Pos is set before editing, the same way as in Add Contact, so the record lands
			// at the end of the order.
			r.Pos = recs.Length == 0 ? 0 : recs[recs.Length - 1].Pos + 1;
			r.Rowid = Guid.NewGuid();
			dlg.Rec = r;
			DialogResult dr = dlg.ShowDialog();
			dlg.Dispose();
			// No Update is called here. On OK the list is reloaded and the last row is selected,
			// as after Add Contact.
			if( dr != DialogResult.OK )
				return;
			get_data();
			dataGrid1.Select( recs.Length - 1 );
		}

	}
}
