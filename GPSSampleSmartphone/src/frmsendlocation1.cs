/*
 * Shows a modal form where the user types a message and ticks whether to attach a photo. The Quick
 * Terms menu items add preset phrases to that message. Each phrase item's click goes through
 * addterm, which appends the clicked item's own Text to the message box. Choosing OK sets
 * DialogResult to close the dialog, and the caller then reads Message and AttachPhoto from the
 * still-existing controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{
    /// <summary>
    /// Dialog that collects a message and a photo flag. The Quick Terms items append preset phrases
    /// to the message.
    /// </summary>
    public class frmsendlocation1 : System.Windows.Forms.Form
    {

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbmessage;
        /// <summary>
        /// Quick Terms parent menu; its children are menuItem3 through menuItem10, in the order
        /// they were added.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.CheckBox cbphoto;
        private System.ComponentModel.IContainer components = null;

        public frmsendlocation1()
        {
            // Must run before Message or AttachPhoto are read, because both properties dereference
            // controls created here.
            InitializeComponent();
        }
        /// <summary>
        /// The caller reads these after the dialog returns, while the controls still exist.
        /// </summary>
        public string Message
        {
            // Holds whatever was typed plus any appended terms, or an empty string if the box was
            // left blank.
            get { return tbmessage.Text; }
        }
        public bool AttachPhoto
        {
            // False unless the user ticked the box before pressing OK.
            get { return cbphoto.Checked; }
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog and returns OK to ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            addterm(sender);
        }
        /// <summary>
        /// The sender must be a MenuItem, since its Text is appended. A space is added only when
        /// text already exists, so "On My Way" then "Lost" gives "On My Way Lost".
        /// </summary>
        private void addterm(object sender)
        {
            MenuItem item = (MenuItem)sender;
            if (tbmessage.Text.Length>0)tbmessage.Text += " ";

            tbmessage.Text+=item.Text;
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            addterm(sender);
        }

        private void menuItem5_Click(object sender, EventArgs e)
        {
            addterm(sender);
        }

        private void menuItem6_Click(object sender, EventArgs e)
        {
            addterm(sender);
        }

        /// <summary>
        /// Also wired to the Stuck, Just Left and Please direct me from here items; because addterm
        /// reads the sender's Text, each item appends its own phrase, not Meet Me Here.
        /// </summary>
        private void menuItem7_Click(object sender, EventArgs e)
        {
            this.addterm(sender);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, only base cleanup runs and managed components are left
            // alone.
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
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.tbmessage = new System.Windows.Forms.TextBox();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.cbphoto = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "OK";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.MenuItems.Add(this.menuItem6);
            this.menuItem2.MenuItems.Add(this.menuItem7);
            this.menuItem2.MenuItems.Add(this.menuItem8);
            this.menuItem2.MenuItems.Add(this.menuItem9);
            this.menuItem2.MenuItems.Add(this.menuItem10);
            this.menuItem2.Text = "Quick Terms";
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "On My Way";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Running Late";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "I Am Currently Here";
            this.menuItem5.Click+= new EventHandler(this.menuItem5_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Lost";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "Meet Me Here";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 23);
            this.label1.Text = "Any Message?";
            // 
            // tbmessage
            // 
            this.tbmessage.Location = new System.Drawing.Point(4, 42);
            this.tbmessage.Multiline = true;
            this.tbmessage.Name = "tbmessage";
            this.tbmessage.Size = new System.Drawing.Size(168, 22);
            this.tbmessage.TabIndex = 1;
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "Stuck";
            this.menuItem8.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Text = "Just Left";
            this.menuItem9.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Text = "Please direct me from here";
            this.menuItem10.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // cbphoto
            // 
            this.cbphoto.Location = new System.Drawing.Point(4, 93);
            this.cbphoto.Name = "cbphoto";
            this.cbphoto.Size = new System.Drawing.Size(163, 30);
            this.cbphoto.TabIndex = 3;
            this.cbphoto.Text = "Attach Photo";
            // 
            // frmsendlocation1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.cbphoto);
            this.Controls.Add(this.tbmessage);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "frmsendlocation1";
            this.Text = "Send";
            this.ResumeLayout(false);

        }

        #endregion

      }
}
