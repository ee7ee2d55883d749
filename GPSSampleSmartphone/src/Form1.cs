/*
 * Main form of a smartphone GPS sample. It opens a Gps device when the form loads and listens for
 * location and device-state events. Each event is marshalled onto the UI thread, which then writes
 * latitude, longitude and satellite counts into a label. Menu items read a fresh position to send
 * it, look up nearby geocaches in the browser, or save it as a point of interest. Two flags track
 * whether any recipients or POIs exist; they decide which menu items are enabled. Exit detaches
 * the handlers and closes the device before the application ends.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Samples.Location;
namespace GPSSampleSmartphone
{
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in Form1_Load and passed to Invoke by both GPS callbacks, so it must exist
        /// before startgps attaches those callbacks.
        /// </summary>
        private EventHandler updateDataHandler;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem exitMenuItem;
        private System.Windows.Forms.MenuItem mnuoptions;
        /// <summary>
        /// Latest values from the GPS events. They are written on the event thread and read on the
        /// UI thread by UpdateData, which only uses position.
        /// </summary>
        private GpsDeviceState device = null;
        private GpsPosition position = null;
        private Gps gps = new Gps();
        private System.Windows.Forms.MenuItem mnusendlocation;
        private System.Windows.Forms.Label status;
        private System.Windows.Forms.MenuItem mnugeocache;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mnurecipiants;
        private System.Windows.Forms.MenuItem mnusavepoi;
        private System.Windows.Forms.MenuItem mnupois;
        private System.Windows.Forms.MenuItem menuItem4;
        /// <summary>
        /// Cached existence flags read by mnuoptions_Popup. They are set at construction and
        /// refreshed after the management and save dialogs.
        /// </summary>
        private bool haverecipieants = false;
        private bool havepois = false;
        private System.ComponentModel.IContainer components = null;
        public Form1()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Each aggregate is used only for its count and is disposed at once.
            RecipientsAggregate ra = new RecipientsAggregate();
            haverecipieants = ra.Count() > 0;
            ra.Dispose();
            PoiAggregate pa = new PoiAggregate();
            havepois = pa.Count() > 0;
            pa.Dispose();
        }
        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            this.stopgps();
            // Close Main Form
            Close();

            Application.Exit();
        }
        private void Form1_Load(object sender, EventArgs e)
        {

            // This must run before startgps, because an event arriving first would Invoke a null
            // delegate.
            this.updateDataHandler = new EventHandler(this.UpdateData);

            this.status.Text = "";

            this.startgps();
            button_handler();
        }
        protected void gps_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            // Events that arrive after the device is closed are dropped.
            if (!gps.Opened)
                return;

            this.position = args.Position;

            // Invoke blocks this event thread until UpdateData has run on the UI thread, the only
            // thread allowed to touch the label.
            this.Invoke(this.updateDataHandler);
        }

        private void gps_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            if (!gps.Opened)
                return;

            this.device = args.DeviceState;

            this.Invoke(this.updateDataHandler);
        }

        /// <summary>
        /// Builds one block per valid field. For example, latitude 47.64 renders as "47.6400". The
        /// satellite line needs all three validity flags and reads used/in-view (count), such as
        /// "5/9 (9)".
        /// </summary>
        private void UpdateData(object sender, EventArgs args)
        {
            string sStatus;

            if (!gps.Opened) return;
            if (gps.Opened)
            {
                sStatus = "";
                if (position!=null)
                {
                    if (position.LatitudeValid)
                    {
                        sStatus = sStatus + "Latitude\n   " + this.position.Latitude.ToString("0.0000") + "\n";
                    }

                    if (position.LongitudeValid)
                    {
                        sStatus = sStatus + "Longitude\n   " + this.position.Longitude.ToString("0.0000") + "\n";
                    }

                    if (position.SatellitesInSolutionValid && position.SatellitesInViewValid && position.SatelliteCountValid)
                    {
                        sStatus = sStatus + "Satellite Count:\n   " +
                            this.position.GetSatellitesInSolution().Length + "/" +
                            this.position.GetSatellitesInView().Length + " (" +
                            this.position.SatelliteCount + ")\n";
                    }
                }
                // When no position has arrived yet, this clears the label to an empty string.
                status.Text = sStatus;

            }


        }

        private void Form1_Closed(object sender, EventArgs e)
        {

        }

        private void mnusendlocation_Click(object sender, EventArgs e)
        {
            if (!gps.Opened)
                return;
            GpsPosition pos;
            // Polls the device for a current fix instead of using the cached position field.
            pos = gps.GetPosition();
            if (!validpos(pos)) return;

            frmsendlocation frm = new frmsendlocation();
            frm.Latitude  = pos.Latitude;
            frm.Longitude = pos.Longitude;
            frm.Hdop = pos.HorizontalDilutionOfPrecision;
            frm.Vdop = pos.VerticalDilutionOfPrecision;
            frm.ShowDialog();
            frm.Dispose();
        }

        private void mnugeocache_Click(object sender, EventArgs e)
        {
            if (!gps.Opened)
                return;
            GpsPosition pos;
            pos = gps.GetPosition();
            // The prompt appears only when neither coordinate is valid. The default button is No,
            // and answering Yes proceeds with whatever values the fix holds.
            if (!(pos.LatitudeValid || pos.LongitudeValid))
            {
                 DialogResult dr = MessageBox.Show("Position Is Not Currently Valid, Lookup Anyway?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);

                if (dr== DialogResult.No)return;

            }


            String sURL;
            // InvariantCulture keeps a '.' decimal separator on devices whose locale uses a comma,
            // so 47.6 is not written as "47,6".
            sURL = "http://www.geocaching.com/seek/nearest.aspx?lat=" + pos.Latitude.ToString(CultureInfo.InvariantCulture) + "&lon=" + pos.Longitude.ToString(CultureInfo.InvariantCulture);

            System.Diagnostics.Process.Start("iexplore.exe", sURL);

        }



        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void mnurecipiants_Click(object sender, EventArgs e)
        {
            frmmanagerecipiants frm = new frmmanagerecipiants();
            frm.ShowDialog();
            // The flag comes from the dialog after it closes, so removing every recipient disables
            // Send Location the next time the menu opens.
            haverecipieants = frm.HaveRecipiants;
            frm.Dispose();
            button_handler();
        }
        private void button_handler()
        {
        }

        /// <summary>
        /// Runs each time the Options menu opens, so item availability always follows the current
        /// flags.
        /// </summary>
        private void mnuoptions_Popup(object sender, EventArgs e)
        {
            mnusendlocation.Enabled = haverecipieants;
            mnupois.Enabled = havepois;
        }
        /// <summary>
        /// Returns false only when both coordinates are invalid and the user picks No, which is the
        /// default button.
        /// </summary>
        private bool validpos(GpsPosition pos)
        {
            bool result = true;
            if (!(pos.LatitudeValid || pos.LongitudeValid))
            {
                DialogResult dr = MessageBox.Show("Position is not currently validated, proceed?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);

                if (dr== DialogResult.No)
                    result = false;

            }
            return result;
        }

        private void mnusavepoi_Click(object sender, EventArgs e)
        {
            if (!gps.Opened)
                return;
            GpsPosition pos;
            pos = gps.GetPosition();
            if (!validpos(pos)) return;


            Poi poi = new Poi();
            // A new Guid identifies the row. The coordinates are converted from double to decimal
            // for storage.
            poi.Rowid = Guid.NewGuid();
            poi.Lat_ = (decimal)pos.Latitude;
            poi.Long_ = (decimal)pos.Longitude;

            frmeditpoi frm = new frmeditpoi();
            frm.OurPoi = poi;
            DialogResult dr;

            dr = frm.ShowDialog();
            frm.Dispose();
            // Only an OK result sets the flag; cancelling leaves it as it was.
            if (dr == DialogResult.OK) havepois = true;

        }

        private void mnupois_Click(object sender, EventArgs e)
        {
            frmmanagepois frm = new frmmanagepois();
            frm.ShowDialog();
            havepois= frm.HavePois;
            frm.Dispose();
            button_handler();
        }

        private void Form1_Activated(object sender, EventArgs e)
        {

        }
        private void Form1_Deactivate(object sender, EventArgs e)
        {

        }
        private void startgps()
        {
            // Handlers are attached before Open, so events raised while the device opens are not
            // missed.
            gps.DeviceStateChanged += new DeviceStateChangedEventHandler(this.gps_DeviceStateChanged);
            gps.LocationChanged += new LocationChangedEventHandler(this.gps_LocationChanged);

            if (!this.gps.Opened)
            {
                this.gps.Open();
            }

        }


        private void stopgps()
        {
            // Removing freshly created delegates works because delegate equality compares the
            // target and the method.
            gps.DeviceStateChanged -= new DeviceStateChangedEventHandler(this.gps_DeviceStateChanged);
            gps.LocationChanged -= new LocationChangedEventHandler(this.gps_LocationChanged);

            gps.Close();

        }

        private void mnuoptions_Click(object sender, EventArgs e)
        {

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not during
            // finalization.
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
            this.mainMenu1      = new System.Windows.Forms.MainMenu();
            this.exitMenuItem   = new System.Windows.Forms.MenuItem();
            this.mnuoptions     = new System.Windows.Forms.MenuItem();
            this.mnusendlocation = new System.Windows.Forms.MenuItem();
            this.mnugeocache     = new System.Windows.Forms.MenuItem();
            this.menuItem1      = new System.Windows.Forms.MenuItem();
            this.mnurecipiants  = new System.Windows.Forms.MenuItem();
            this.mnupois = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnusavepoi = new System.Windows.Forms.MenuItem();
            this.status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.exitMenuItem);
            this.mainMenu1.MenuItems.Add(this.mnuoptions);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Text      = "Exit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // options
            // 
            this.mnuoptions.MenuItems.Add(this.mnusendlocation);
            this.mnuoptions.MenuItems.Add(this.mnugeocache);
            this.mnuoptions.MenuItems.Add(this.menuItem1);
            this.mnuoptions.MenuItems.Add(this.mnurecipiants);
            this.mnuoptions.MenuItems.Add(this.mnupois);
            this.mnuoptions.MenuItems.Add(this.menuItem4);
            this.mnuoptions.MenuItems.Add(this.mnusavepoi);
            this.mnuoptions.Text = "Options";
            this.mnuoptions.Popup += new System.EventHandler(this.mnuoptions_Popup);
            this.mnuoptions.Click += new System.EventHandler(this.mnuoptions_Click);

            // 
            // mnusendlocation
            // 
            this.mnusendlocation.Text = "Send Location";
            this.mnusendlocation.Click += new System.EventHandler(this.mnusendlocation_Click);

            // 
            // mnugeocache
            // 
            this.mnugeocache.Text = "Geocaches";
            this.mnugeocache.Click += new System.EventHandler(this.mnugeocache_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // mnurecipiants
            // 
            this.mnurecipiants.Text = "Recipiants";
            this.mnurecipiants.Click += new System.EventHandler(this.mnurecipiants_Click);
            // 
            // mnupois
            // 
            this.mnupois.Text = "POI\'s";
            this.mnupois.Click += new System.EventHandler(this.mnupois_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // mnusavepoi
            // 
            this.mnusavepoi.Text = "Save As POI";
            this.mnusavepoi.Click += new System.EventHandler(this.mnusavepoi_Click);
            // 
            // status
            // 
            this.status.Location = new System.Drawing.Point(4, 4);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(159, 133);
            this.status.Text = "label1";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.status);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "GPS";
            this.Deactivate += new System.EventHandler(this.Form1_Deactivate);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.ResumeLayout(false);

        }
        #endregion      
    }
}
