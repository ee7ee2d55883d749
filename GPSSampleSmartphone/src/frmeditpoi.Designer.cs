namespace GPSSampleSmartphone
{
    partial class frmeditpoi
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnucancel = new System.Windows.Forms.MenuItem();
            this.mnok = new System.Windows.Forms.MenuItem();
            this.lbname = new System.Windows.Forms.Label();
            this.tbnamesel = new System.Windows.Forms.TextBox();
            this.lblongitude = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.longitudesel = new System.Windows.Forms.Label();
            this.latitudesel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnucancel);
            this.mainMenu1.MenuItems.Add(this.mnok);
            // 
            // mnucancel
            // 
            this.mnucancel.Text = "Cancel";
            this.mnucancel.Click += new System.EventHandler(this.mnucancel_Click);
            // 
            // mnok
            // 
            this.mnok.Text = "OK";
            this.mnok.Click += new System.EventHandler(this.mnok_Click);
            // 
            // lbname
            // 
            this.lbname.Location = new System.Drawing.Point(11, 7);
            this.lbname.Name = "lbname";
            this.lbname.Size = new System.Drawing.Size(46, 17);
            this.lbname.Text = "Name:";
            this.lbname.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbnamesel
            // 
            this.tbnamesel.Location = new System.Drawing.Point(11, 26);
            this.tbnamesel.MaxLength = 100;
            this.tbnamesel.Name = "tbnamesel";
            this.tbnamesel.Size = new System.Drawing.Size(155, 22);
            this.tbnamesel.TabIndex = 2;
            // 
            // lblongitude
            // 
            this.lblongitude.Location = new System.Drawing.Point(6, 112);
            this.lblongitude.Name = "lblongitude";
            this.lblongitude.Size = new System.Drawing.Size(73, 20);
            this.lblongitude.Text = "Longitude:";
            this.lblongitude.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 20);
            this.label1.Text = "Latitude:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // longitudesel
            // 
            this.longitudesel.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.longitudesel.Location = new System.Drawing.Point(3, 130);
            this.longitudesel.Name = "longitudesel";
            this.longitudesel.Size = new System.Drawing.Size(154, 20);
            // 
            // latitudesel
            // 
            this.latitudesel.Font = new System.Drawing.Font("Segoe Condensed", 10F, System.Drawing.FontStyle.Regular);
            this.latitudesel.Location = new System.Drawing.Point(12, 77);
            this.latitudesel.Name = "latitudesel";
            this.latitudesel.Size = new System.Drawing.Size(154, 20);
            // 
            // frmeditpoi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.latitudesel);
            this.Controls.Add(this.longitudesel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblongitude);
            this.Controls.Add(this.tbnamesel);
            this.Controls.Add(this.lbname);
            this.Menu = this.mainMenu1;
            this.Name = "frmeditpoi";
            this.Text = "POI";
            this.Load += new System.EventHandler(this.frmeditpoi_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnucancel;
        private System.Windows.Forms.MenuItem mnok;
        private System.Windows.Forms.Label lbname;
        private System.Windows.Forms.TextBox tbnamesel;
        private System.Windows.Forms.Label lblongitude;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label longitudesel;
        private System.Windows.Forms.Label latitudesel;
    }
}
