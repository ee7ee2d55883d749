// Stand-in for Microsoft.WindowsMobile.Samples.Location, the phone's GPS driver (a device these
// machines don't have). Gps replays the NMEA file named by the PHONE_NMEA environment variable on
// its own thread, a sentence a second and looping, and raises LocationChanged with the position the
// GGA, GSA, GSV and RMC sentences give. Every Valid flag is false until a sentence reports a fix,
// and again whenever one reports none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsMobile.Samples.Location
{
  /// <summary>
  /// Carries no fields in this stub, unlike the sample's GpsDeviceState, which reports the driver's
  /// device state, service state and friendly name.
  /// </summary>
  public class GpsDeviceState { }

  public class DeviceStateChangedEventArgs : EventArgs
  {
    public DeviceStateChangedEventArgs(GpsDeviceState deviceState) { DeviceState = deviceState; }
    public GpsDeviceState DeviceState { get; private set; }
  }

  public class LocationChangedEventArgs : EventArgs
  {
    public LocationChangedEventArgs(GpsPosition position) { Position = position; }
    public GpsPosition Position { get; private set; }
  }

  public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);
  public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);

  /// <summary>
  /// Has no time, speed, heading or altitude members in this stub, unlike the sample's GpsPosition.
  /// </summary>
  public class GpsPosition
  {
    internal bool Fix;
    internal double? Lat, Long;
    internal int? Count;
    internal int[] InSolution, InView;

    public double Latitude { get { return Lat ?? 0; } }
    public double Longitude { get { return Long ?? 0; } }
    public bool LatitudeValid { get { return Fix && Lat.HasValue; } }
    public bool LongitudeValid { get { return Fix && Long.HasValue; } }
    public int SatelliteCount { get { return Count ?? 0; } }
    public bool SatelliteCountValid { get { return Fix && Count.HasValue; } }
    public bool SatellitesInSolutionValid { get { return Fix && InSolution != null; } }
    public bool SatellitesInViewValid { get { return Fix && InView != null; } }
    /// <summary>The PRN numbers of the satellites used for the fix.</summary>
    public int[] GetSatellitesInSolution() { return InSolution ?? new int[0]; }
    /// <summary>The PRN numbers of the satellites in view.</summary>
    public int[] GetSatellitesInView() { return InView ?? new int[0]; }
    public float HorizontalDilutionOfPrecision { get; internal set; }
    public float VerticalDilutionOfPrecision { get; internal set; }

    internal GpsPosition Copy() { return (GpsPosition)MemberwiseClone(); }
  }

  public class Gps
  {
    GpsPosition position = new GpsPosition();
    List<int> inview = new List<int>();
    volatile bool opened;

    public event DeviceStateChangedEventHandler DeviceStateChanged;
    public event LocationChangedEventHandler LocationChanged;

    public bool Opened { get { return opened; } }

    public void Open()
    {
      opened = true;
      Thread t = new Thread(Replay);
      t.IsBackground = true;
      t.Start();
    }

    /// <summary>The replay thread ends within its next sentence.</summary>
    public void Close() { opened = false; }

    public GpsPosition GetPosition()
    {
      lock (position) return position.Copy();
    }

    void Replay()
    {
      DeviceStateChangedEventHandler state = DeviceStateChanged;
      if (state != null)
        state(this, new DeviceStateChangedEventArgs(new GpsDeviceState()));
      string file = Environment.GetEnvironmentVariable("PHONE_NMEA");
      while (opened && !string.IsNullOrEmpty(file))
        foreach (string sentence in File.ReadAllLines(file))
        {
          if (!opened)
            return;
          GpsPosition p;
          lock (position)
          {
            Parse(sentence.Split('*')[0].Split(','));
            p = position.Copy();
          }
          LocationChangedEventHandler changed = LocationChanged;
          if (changed != null)
            changed(this, new LocationChangedEventArgs(p));
          Thread.Sleep(1000);
        }
    }

    void Parse(string[] f)
    {
      switch (f[0])
      {
        case "$GPGGA":
          position.Fix = f[6] != "0";
          Coordinates(f, 2);
          position.Count = Int(f[7]);
          position.HorizontalDilutionOfPrecision = Float(f[8]);
          break;
        case "$GPGSA":
          position.Fix = f[2] == "2" || f[2] == "3";
          List<int> used = new List<int>();
          for (int i = 3; i <= 14; i++)
            if (f[i].Length > 0)
              used.Add(int.Parse(f[i]));
          position.InSolution = used.ToArray();
          position.HorizontalDilutionOfPrecision = Float(f[16]);
          position.VerticalDilutionOfPrecision = Float(f[17]);
          break;
        case "$GPGSV":
          if (f[2] == "1")
            inview.Clear();
          for (int i = 4; i < f.Length; i += 4)
            if (f[i].Length > 0)
              inview.Add(int.Parse(f[i]));
          if (f[1] == f[2])
            position.InView = inview.ToArray();
          break;
        case "$GPRMC":
          position.Fix = f[2] == "A";
          Coordinates(f, 3);
          break;
      }
    }

    /// <summary>ddmm.mmmm,N,dddmm.mmmm,E from field i on; empty fields leave the last value.</summary>
    void Coordinates(string[] f, int i)
    {
      if (f[i].Length > 0)
        position.Lat = Degrees(f[i]) * (f[i + 1] == "S" ? -1 : 1);
      if (f[i + 2].Length > 0)
        position.Long = Degrees(f[i + 2]) * (f[i + 3] == "W" ? -1 : 1);
    }

    static double Degrees(string s)
    {
      double v = double.Parse(s, CultureInfo.InvariantCulture);
      double degrees = Math.Floor(v / 100);
      return degrees + (v - degrees * 100) / 60;
    }

    static int? Int(string s) { return s.Length > 0 ? int.Parse(s) : (int?)null; }

    static float Float(string s) { return s.Length > 0 ? float.Parse(s, CultureInfo.InvariantCulture) : 0; }
  }
}
