/*
 * Checks the main screen's status text once a temporary file of NMEA sentences is replayed through
 * PHONE_NMEA. The GGA position 5130.0540 N gives 51 + 30.054/60 = 51.5009, and 00007.4550 W gives
 * -7.455/60 = -0.12425, shown to four decimals.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GPSSampleSmartphone;
using Xunit;

namespace GPS.Tests
{
  public class MainScreenTests
  {
    [Fact]
    public void StatusShowsTheFixToFourDecimalsAndTheSatelliteCounts()
    {
      Phone.FreshDatabase();
      string nmea = Path.GetTempFileName();
      File.WriteAllLines(nmea, new[] {
        "$GPGGA,120005.00,5130.0540,N,00007.4550,W,1,05,1.1,35.0,M,47.0,M,,*4D",
        "$GPGSA,A,3,04,05,09,12,17,,,,,,,,1.9,1.1,1.6*30",
        "$GPGSV,2,1,08,04,40,083,46,05,17,308,41,09,07,344,39,12,22,228,45*7B",
        "$GPGSV,2,2,08,17,56,120,44,24,33,045,40,25,12,190,36,28,61,270,42*73" });
      Environment.SetEnvironmentVariable("PHONE_NMEA", nmea);
      Form1 main = Phone.Show(() => new Form1());
      Control status = main.Controls["status"];
      // The sentences carry three counts: five satellite IDs in GSA, eight in view in GSV and 05
      // in GGA.
      string expected = "Latitude\n   51.5009\nLongitude\n   -0.1243\nSatellite Count:\n   5/8 (5)\n";
      Assert.True(Phone.WaitFor(main, () => status.Text == expected), status.Text);
      Phone.Click(main, "exitMenuItem");
    }
  }
}
