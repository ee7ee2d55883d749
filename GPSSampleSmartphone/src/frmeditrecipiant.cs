/*
 * Edits a recipient's display name and email address. The caller sets Rec before showing the form;
 * Load copies both values into the text boxes, and OK writes them back and calls Update, while
 * Cancel closes without calling Update.
 */
using System;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{
    public partial class frmeditrecipiant : Form
    {

        Recipients rec;
        public Recipients Rec
        {
            get { return rec; }
            set { rec = value; }
        }
        public frmeditrecipiant()
        {
            InitializeComponent();
        }

        private void mnucancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void mnok_Click(object sender, EventArgs e)
        {
            Rec.Email = tbemailsel.Text;
            Rec.Fileas = tbnamesel.Text;
            Rec.Update();
            DialogResult = DialogResult.OK;
        }

        private void frmeditrecipiant_Load(object sender, EventArgs e)
        {
            // The "@" placeholder is written into Rec itself, not just into the text box, so it
            // stays on the object even if Cancel is pressed.
            if (Rec.Email == "") Rec.Email = "@";
            tbemailsel.Text = Rec.Email;
            tbnamesel.Text = Rec.Fileas;
            tbnamesel.Focus();
        }
    }
}
