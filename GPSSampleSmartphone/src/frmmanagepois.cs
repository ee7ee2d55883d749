/*
 * Shows every stored POI in a grid and lets the user edit or delete the selected one, with Back
 * closing the form. On load the grid gets a DPI-scaled table style, and get_data fills the pois
 * array from PoiAggregate and binds the grid to it. After each delete, and after an edit confirmed
 * with OK, get_data runs again, so grid row numbers always index straight into pois.
 * button_handler re-enables or disables Edit and Delete after every reload and every cursor move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsMobile.Samples.Location;

namespace GPSSampleSmartphone
{
	public class frmmanagepois : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuback;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnudelete;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.MenuItem mnuedit;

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
			this.mnuedit = new System.Windows.Forms.MenuItem();
			this.mnudelete = new System.Windows.Forms.MenuItem();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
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
			this.menuItem1.MenuItems.Add(this.mnuedit);
			this.menuItem1.MenuItems.Add(this.mnudelete);
			this.menuItem1.Text = "Options";
			// 
			// mnuedit
			// 
			this.mnuedit.Text = "Edit";
			this.mnuedit.Click += new System.EventHandler(this.mnuedit_Click);
			// 
			// mnudelete
			// 
			this.mnudelete.Text = "Delete";
			this.mnudelete.Click += new System.EventHandler(this.mnudelete_Click);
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
			// frmmanagepois
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.dataGrid1);
			this.Menu = this.mainMenu1;
			this.Name = "frmmanagepois";
			this.Text = "POIs";
			this.Load += new System.EventHandler(this.frmmanagepois_Load);
			this.ResumeLayout(false);
		}
		#endregion
		
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Starts as an empty array rather than null, so HavePois and button_handler can read
		/// Length before the first load.
		/// </summary>
		Poi[] pois = new Poi[0];
		public bool HavePois
		{
			// True only when the last load returned at least one POI.
			get { return pois.Length > 0; }
		}

		public frmmanagepois()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void mnuback_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, and the caller sees Cancel.
			this.DialogResult = DialogResult.Cancel;
		}

		private void frmmanagepois_Load(object sender, System.EventArgs e)
		{
			dataGrid1.TableStyles.Clear();
			int dpi = Core.DPI(this);
			dataGrid1.TableStyles.Add( Poi.GridStyle1(dpi) );

			get_data();
			if( pois.Length > 0 )
			{
				// Highlights the first row so the list opens with a selection.
				dataGrid1.Select(0);
			}
			button_handler();
		}
		void get_data()
		{
			Cursor.Current = Cursors.WaitCursor;
			// Lets the wait cursor show before the blocking load.
			Application.DoEvents();
			PoiAggregate ag = new PoiAggregate();
			pois = ag.GetAll();
			ag.Dispose();
			if( pois.Length > 0 )
			{
				dataGrid1.DataSource = pois;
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
			// The grid is bound to pois in the same order, so the current row number is a valid
			// index into the array.
			pois[row].Delete();
			get_data();
		}

		private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
		{
			button_handler();
		}

		void button_handler()
		{
			if( pois.Length == 0 )
			{
				mnudelete.Enabled = false;
				mnuedit.Enabled = false;
				return;
			}
			int row = dataGrid1.CurrentCell.RowNumber;
			// Highlights the whole current row instead of only the focused cell.
			dataGrid1.Select(row);
			mnudelete.Enabled = true;
			mnuedit.Enabled = true;
		}

		private void mnuedit_Click(object sender, System.EventArgs e)
		{
			int row = dataGrid1.CurrentCell.RowNumber;
			frmeditpoi dlg = new frmeditpoi();
			dlg.OurPoi = pois[row];
			DialogResult dr = dlg.ShowDialog();
			dlg.Dispose();
			// Reloads only on OK, so a cancelled edit leaves the grid as it was.
			if( dr == DialogResult.OK )
				get_data();
		}

	}
}
