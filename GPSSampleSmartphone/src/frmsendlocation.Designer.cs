namespace GPSSampleSmartphone
{
    partial class frmsendlocation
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
            this.mnusend = new System.Windows.Forms.MenuItem();
            this.mnucancel = new System.Windows.Forms.MenuItem();
            this.cbrecipiants = new System.Windows.Forms.ComboBox();
            this.lbrecipiant = new System.Windows.Forms.Label();
            this.lbpoi = new System.Windows.Forms.Label();
            this.cbpois = new System.Windows.Forms.ComboBox();
            this.lbmiles = new System.Windows.Forms.Label();
            this.cbaccounts = new System.Windows.Forms.ComboBox();
            this.lbaccount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnusend);
            this.mainMenu1.MenuItems.Add(this.mnucancel);
            // 
            // mnusend
            // 
            this.mnusend.Text = "Send";
            this.mnusend.Click += new System.EventHandler(this.mnusend_Click);
            // 
            // mnucancel
            // 
            this.mnucancel.Text = "Cancel";
            this.mnucancel.Click += new System.EventHandler(this.mnucancel_Click);
            // 
            // cbrecipiants
            // 
            this.cbrecipiants.Location = new System.Drawing.Point(4, 27);
            this.cbrecipiants.Name = "cbrecipiants";
            this.cbrecipiants.Size = new System.Drawing.Size(169, 22);
            this.cbrecipiants.TabIndex = 1;
            // 
            // lbrecipiant
            // 
            this.lbrecipiant.Location = new System.Drawing.Point(6, 5);
            this.lbrecipiant.Name = "lbrecipiant";
            this.lbrecipiant.Size = new System.Drawing.Size(82, 22);
            this.lbrecipiant.Text = "Recipiant:";
            // 
            // lbpoi
            // 
            this.lbpoi.Location = new System.Drawing.Point(6, 52);
            this.lbpoi.Name = "lbpoi";
            this.lbpoi.Size = new System.Drawing.Size(115, 22);
            this.lbpoi.Text = "Distance From POI:";
            // 
            // cbpois
            // 
            this.cbpois.Location = new System.Drawing.Point(4, 77);
            this.cbpois.Name = "cbpois";
            this.cbpois.Size = new System.Drawing.Size(169, 22);
            this.cbpois.TabIndex = 2;
            this.cbpois.SelectedIndexChanged += new System.EventHandler(this.cbpois_SelectedIndexChanged);
            // 
            // lbmiles
            // 
            this.lbmiles.Location = new System.Drawing.Point(6, 112);
            this.lbmiles.Name = "lbmiles";
            this.lbmiles.Size = new System.Drawing.Size(159, 20);
            // 
            // cbaccounts
            // 
            this.cbaccounts.Location = new System.Drawing.Point(4, 155);
            this.cbaccounts.Name = "cbaccounts";
            this.cbaccounts.Size = new System.Drawing.Size(169, 22);
            this.cbaccounts.TabIndex = 3;
            // 
            // lbaccount
            // 
            this.lbaccount.Location = new System.Drawing.Point(3, 132);
            this.lbaccount.Name = "lbaccount";
            this.lbaccount.Size = new System.Drawing.Size(115, 20);
            this.lbaccount.Text = "Account:";
            // 
            // frmsendlocation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.lbmiles);
            this.Controls.Add(this.lbaccount);
            this.Controls.Add(this.lbpoi);
            this.Controls.Add(this.lbrecipiant);
            this.Controls.Add(this.cbaccounts);
            this.Controls.Add(this.cbpois);
            this.Controls.Add(this.cbrecipiants);
            this.Menu = this.mainMenu1;
            this.Name = "frmsendlocation";
            this.Text = "Send";
            this.Load += new System.EventHandler(this.frmsendlocation_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnucancel;
        private System.Windows.Forms.MenuItem mnusend;
        private System.Windows.Forms.ComboBox cbrecipiants;
        private System.Windows.Forms.Label lbrecipiant;
        private System.Windows.Forms.Label lbpoi;
        private System.Windows.Forms.ComboBox cbpois;
        private System.Windows.Forms.Label lbmiles;
        private System.Windows.Forms.ComboBox cbaccounts;
        private System.Windows.Forms.Label lbaccount;
    }
}
