/*
 * Builds and sends an email that describes the device's position. The caller sets Latitude and
 * Longitude before showing the form. Load calls get_data to fill the recipient, point-of-interest
 * and account lists, then clears setupmode so that choosing a POI updates a distance label
 * computed by get_distance. Send asks a second form for a message and a photo choice, may run the
 * camera, builds the body from the distance, the photo and a map link, and sends it through the
 * chosen account.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.IO;


namespace GPSSampleSmartphone
{
    public partial class frmsendlocation : Form
    {
        double latitude;
        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }
        double longitude;
        public double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }
        float hdop;
        public float Hdop
        {
            get { return hdop; }
            set { hdop = value; }
        }
        float vdop;
        public float Vdop
        {
            get { return vdop; }
            set { vdop = value; }
        }

        #region configuration
        /// <summary>
        /// Filled by get_data and bound to cbrecipiants, so SelectedValue gives the Email of the
        /// chosen entry.
        /// </summary>
        Recipients[] recs = null;
        /// <summary>
        /// Starts empty so that mnusend_Click's Length check holds when no POIs exist. Otherwise
        /// index 0 is a placeholder and the stored POIs follow, so a combo index maps straight to
        /// this array.
        /// </summary>
        Poi[] pois = new Poi[0];

        /// <summary>
        /// Stays true until get_data has finished, so the SelectedIndexChanged events raised by
        /// binding and by selecting index 0 compute no distance during setup.
        /// </summary>
        bool setupmode = true;
        #endregion
        public frmsendlocation()
        {
            InitializeComponent();
        }

        private void mnucancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void mnusend_Click(object sender, EventArgs e)
        {
            Application.DoEvents();

            string msg = "";
            
            frmsendlocation1 f = new frmsendlocation1();
            f.ShowDialog();
            msg = f.Message;
            bool attachphoto = f.AttachPhoto;
            f.Dispose();


            string photo = "";
            if (attachphoto)
            {
                CameraCaptureDialog dlgPicture = new CameraCaptureDialog();


                dlgPicture.Mode = CameraCaptureMode.Still;

                //Set the still image quality to low
                dlgPicture.StillQuality = CameraCaptureStillQuality.Low;

                //Set the resolution of the image to 640x480
                dlgPicture.Resolution = new Size(640, 480);

                //Set the title bar text
                dlgPicture.Title = "Photo Of Position";

                //Set the initial still image name that is displayed in the file name edit box
                dlgPicture.DefaultFileName = "capturepic.jpg";

                //Set the initial directory to the application folder
                dlgPicture.InitialDirectory = Core.RunningDir();
                // Any older file at the default path is deleted first; the attachment is the file
                // the dialog reports.
                photo = dlgPicture.InitialDirectory;
                // Builds folder plus separator plus default name, e.g. "\Program Files\App\" +
                // "capturepic.jpg"; the separator is added only when it is missing.
                if (!photo.EndsWith(Path.DirectorySeparatorChar.ToString())) photo += Path.DirectorySeparatorChar;
                photo += dlgPicture.DefaultFileName;
                if (File.Exists(photo))
                {
                    File.Delete(photo);
                }
                // Any exception from the camera dialog is treated as a missing camera: photo is
                // cleared, a warning is shown, and the mail is still sent without an attachment.
                try
                {
                    DialogResult r = dlgPicture.ShowDialog();
                    Application.DoEvents();
                    // A cancelled capture clears photo, so neither the attachment nor the "Photo
                    // Attached" line is added.
                    if (r != DialogResult.OK)
                    {
                        photo = "";
                    }
                    else photo = dlgPicture.FileName;
                    
                }
                catch {
                    photo = "";
                    System.Windows.Forms.MessageBox.Show("This Device Doesn't Have A Camera", "No Camera", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    dlgPicture.Dispose();
                    
                }
            }
           
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            // Create a new mail message:
            string toAddress = cbrecipiants.SelectedValue.ToString();
            EmailMessage mail = new EmailMessage();
            mail.Subject = "My Location";
         

            StringBuilder sb = new StringBuilder();

            if (msg.Length > 0) sb.Append(msg +"\r\n\r\n");

            // Index 0 is the placeholder, so the distance line is added only for a real POI.
            // lbmiles already holds text formatted by cbpois_SelectedIndexChanged, e.g. "3.2
            // Miles".
            if (pois.Length > 0 && cbpois.SelectedIndex > 0)
            {
                sb.Append(lbmiles.Text + " from location to " + cbpois.SelectedValue.ToString() +" (as the crow flys) \r\n\r\n");
            }
            
            if (photo.Length > 0)
            {
                sb.Append("Photo Attached Of Location\r\n");
                mail.Attachments.Add(new Microsoft.WindowsMobile.PocketOutlook.Attachment(photo));
            }
            sb.Append("Click For Map Of Approximate Location\r\n\r\n");
            // Invariant culture always writes a dot as the decimal separator, so 51.5 stays "51.5"
            // rather than "51,5" under comma locales, which would break the link parameters.
            string lat = Latitude.ToString(CultureInfo.InvariantCulture), lon = Longitude.ToString(CultureInfo.InvariantCulture);
            // Each coordinate appears twice: joined by "~" for the map centre and by "_" in the
            // pin label, which ends with the current short time.
            sb.Append("http://maps.live.com/default.aspx?v=2&cp=" + lat + "~" + lon + "&dir=0&alt=-1000&encType=1&lvl=17&tilt=-90&sp=an." + lat+"_" + lon+"_Location%20At_" + DateTime.Now.ToShortTimeString() );
            sb.Append("\r\n\r\n");
            sb.Append("Created By Sample Author http://www.sampleauthor.example\r\n\r\n");

            mail.BodyText = sb.ToString();

            // Create a new recipient:
            Recipient recipient = new Recipient(toAddress);

            // Add the recipient to the Recipients collection of the mail message:
            mail.To.Add(recipient);

            // Send the mail message:
            OutlookSession session = new OutlookSession();
            // Accounts are picked by position. cbaccounts was filled in EmailAccounts order, so
            // its SelectedIndex addresses the same account.
            session.EmailAccounts[cbaccounts.SelectedIndex].Send(mail);
            session.Dispose();

            Cursor.Current = Cursors.Default;
            Application.DoEvents();


            MessageBox.Show("Message sent!", "Sent OK", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Fills the three lists inside one try block. An exception shows its message and skips the
        /// lists not yet filled, and the cursor is reset in either case.
        /// </summary>
        private void get_data()
        {
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            try
            {
                RecipientsAggregate ra = new RecipientsAggregate();
                recs = ra.GetAllOrdered();
                ra.Dispose();
                // Set before DataSource, so the box shows Fileas while SelectedValue returns
                // Email.
                cbrecipiants.ValueMember = "Email";
                cbrecipiants.DisplayMember = "Fileas";
                cbrecipiants.DataSource = recs;
                if (recs.Length > 0)
                {
                    cbrecipiants.SelectedIndex = 0;
                }


                PoiAggregate pa = new PoiAggregate();
                Poi[] p = pa.GetAll();
                pa.Dispose();
                // With no stored POIs, the selector and its label are hidden and pois stays empty.
                if (p.Length == 0)
                {
                    cbpois.Visible = false;
                    lbpoi.Visible = false;
                }
                else
                {
                    // One extra slot holds the placeholder, e.g. 3 stored POIs give a 4-element
                    // array with them at indexes 1 to 3.
                    pois = new Poi[p.Length + 1];
                    pois[0] = new Poi();
                    pois[0].Name = "-- Please Select --";
                    int i = 1;
                    foreach (Poi pp in p)
                    {
                        pois[i] = pp;
                        i++;
                    }
                    cbpois.ValueMember = "Name";
                    cbpois.DisplayMember = "Name";
                    cbpois.DataSource = pois;
                    cbpois.SelectedIndex = 0;
                }

                OutlookSession ol = new OutlookSession();

                // Names are added in collection order, which mnusend_Click relies on when it
                // indexes EmailAccounts by SelectedIndex.
                foreach (EmailAccount account in ol.EmailAccounts)
                {
                    cbaccounts.Items.Add(account.Name);
                }
                if (cbaccounts.Items.Count > 0)
                {
                    cbaccounts.SelectedIndex = 0;
                }
                ol.Dispose();
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            Cursor.Current = Cursors.Default;

           

        }

        private void cbpois_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (setupmode) return;
            // Returning to the placeholder clears the distance rather than measuring against an
            // empty entry.
            if (cbpois.SelectedIndex == 0)
            {
                lbmiles.Text = "";
            }
            else
                lbmiles.Text = get_distance(true).ToString("0.0") +" Miles";
        }

        /// <summary>
        /// Haversine great-circle distance from the current position to the selected POI on a
        /// sphere of radius 6371 km, converted with 1 km = 0.6214 miles when miles is true. E.g.
        /// for points one degree of latitude apart on the same meridian, c = 0.017453 rad, d ≈
        /// 111.2 km and m ≈ 69.1 miles.
        /// </summary>
        private double get_distance(bool miles)
        {
            //lat1 = Latitude
            //lat2 = POI Latitude
            //lon1 = Longitude
            //lon2 = POI Longitude

            double lat1 = latLonToRadians(Latitude);
            double lon1 = latLonToRadians(Longitude);

            // The only caller reaches this with an index above 0, so the placeholder is never
            // measured.
            Poi p = pois[cbpois.SelectedIndex];

            double lat2 = latLonToRadians((double)p.Lat_);
            double lon2 = latLonToRadians((double)p.Long_);

            double R = 6371; // earth's mean radius in km
            double dLat = lat2 - lat1;
            double dLon = lon2 - lon1;

            double a = Math.Sin(dLat / 2.0) * Math.Sin(dLat / 2.0) +
                Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);

            // c is the central angle in radians; multiplying it by R gives the arc length.
            double c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));

            double d = R * c; // distance in km

            double m = d * 0.6214; // distance in miles

            return miles ? m : d;



        }
        private double latLonToRadians(double point)
        {
            // Degrees to radians, e.g. 180 becomes π.
            return point * Math.PI / 180.0;
        }
        private void frmsendlocation_Load(object sender, EventArgs e)
        {
            // get_data must run while setupmode is still true, so that the selection events it
            // triggers are ignored.
            get_data();
            setupmode = false;
            // Send needs a recipient and an account to send through.
            mnusend.Enabled = cbrecipiants.SelectedIndex > -1 && cbaccounts.SelectedIndex > -1;

            // Focus starts on the recipient list, the first choice needed before sending.
            cbrecipiants.Focus();
        }
    }
}
