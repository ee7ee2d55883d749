namespace GPSSampleSmartphone
{
    partial class frmeditrecipiant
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
            this.lbemail = new System.Windows.Forms.Label();
            this.tbnamesel = new System.Windows.Forms.TextBox();
            this.tbemailsel = new System.Windows.Forms.TextBox();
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
            // lbemail
            // 
            this.lbemail.Location = new System.Drawing.Point(11, 67);
            this.lbemail.Name = "lbemail";
            this.lbemail.Size = new System.Drawing.Size(46, 17);
            this.lbemail.Text = "Email:";
            this.lbemail.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbnamesel
            // 
            this.tbnamesel.Location = new System.Drawing.Point(11, 26);
            this.tbnamesel.MaxLength = 100;
            this.tbnamesel.Name = "tbnamesel";
            this.tbnamesel.Size = new System.Drawing.Size(155, 22);
            this.tbnamesel.TabIndex = 2;
            // 
            // tbemailsel
            // 
            this.tbemailsel.Location = new System.Drawing.Point(11, 87);
            this.tbemailsel.MaxLength = 100;
            this.tbemailsel.Name = "tbemailsel";
            this.tbemailsel.Size = new System.Drawing.Size(155, 22);
            this.tbemailsel.TabIndex = 2;
            // 
            // frmeditrecipiant
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.tbemailsel);
            this.Controls.Add(this.tbnamesel);
            this.Controls.Add(this.lbemail);
            this.Controls.Add(this.lbname);
            this.Menu = this.mainMenu1;
            this.Name = "frmeditrecipiant";
            this.Text = "Recipiant";
            this.Load += new System.EventHandler(this.frmeditrecipiant_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnucancel;
        private System.Windows.Forms.MenuItem mnok;
        private System.Windows.Forms.Label lbname;
        private System.Windows.Forms.Label lbemail;
        private System.Windows.Forms.TextBox tbnamesel;
        private System.Windows.Forms.TextBox tbemailsel;
    }
}
