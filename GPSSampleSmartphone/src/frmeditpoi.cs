/*
 * Lets the user rename one point of interest. The caller must set OurPoi before the form loads;
 * Load fills the controls from it, and OK stores the typed name and calls Update, while Cancel
 * closes without saving.
 */
using System;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{
    public partial class frmeditpoi : Form
    {

        Poi poi;
        public Poi OurPoi
        {
            get { return poi; }
            set { poi = value; }
        }
        public frmeditpoi()
        {
            InitializeComponent();
        }

        private void mnucancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void mnok_Click(object sender, EventArgs e)
        {
            OurPoi.Name = tbnamesel.Text;
            OurPoi.Update();
            DialogResult = DialogResult.OK;
        }

        private void frmeditpoi_Load(object sender, EventArgs e)
        {
            tbnamesel.Text = OurPoi.Name;
            // Coordinates are read-only labels rounded to four decimals, so 47.12341 shows as
            // 47.1234; only the name can be edited.
            latitudesel.Text = OurPoi.Lat_.ToString("0.0000");
            longitudesel.Text = OurPoi.Long_.ToString("0.0000");
            tbnamesel.Focus();
        }
    }
}
