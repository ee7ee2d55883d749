/*
 * The event log folder is chosen through a process-wide environment variable, which is why the
 * assembly attribute runs tests one at a time. Each call makes a new settings file and a new log
 * folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GPS.Tests
{
  /// <summary>
  /// Runs a program's classes in an AppDomain of their own, whose App.config holds the settings a
  /// test gives, and reads what they log to the event log.
  /// </summary>
  static class Isolated
  {
    public static AppDomain Domain(params string[] settings)
    {
      StringBuilder sb = new StringBuilder("<configuration><appSettings>");
      // Settings come as key and value pairs, so ("tcpport", "5000") adds one add element. An odd
      // count leaves the last key without a value and throws on settings[i + 1].
      for (int i = 0; i < settings.Length; i += 2)
        sb.Append("<add key=\"" + settings[i] + "\" value=\"" + settings[i + 1] + "\" />");
      sb.Append("</appSettings></configuration>");
      string config = Path.GetTempFileName();
      File.WriteAllText(config, sb.ToString());
      AppDomainSetup setup = new AppDomainSetup();
      setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
      setup.ConfigurationFile = config;
      return AppDomain.CreateDomain("isolated", null, setup);
    }

    public static T Create<T>(AppDomain domain)
    {
      // Returns a proxy for MarshalByRefObject types such as ServiceHost and ClientHost, so calls
      // made through it run in the other domain.
      return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
    }

    public static int FreePort()
    {
      // Port 0 lets the system pick a port. The listener is stopped at once, so nothing holds the
      // port afterwards.
      TcpListener l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    /// <summary>Points Mono's event log at a new folder (MONO_EVENTLOG_TYPE=local:folder).</summary>
    public static string EventLogFolder()
    {
      string folder = Path.Combine(Path.GetTempPath(), "gps-events-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
      return folder;
    }

    public static int Logged(string folder, string message)
    {
      string dir = Path.Combine(folder, "Application");
      if (!Directory.Exists(dir))
        return 0;
      int n = 0;
      foreach (string f in Directory.GetFiles(dir))
        if (File.ReadAllText(f).Contains(message))
          n++;
      return n;
    }

    public static void WaitLogged(string folder, string message, int count)
    {
      DateTime until = DateTime.Now.AddSeconds(10);
      while (Logged(folder, message) < count && DateTime.Now < until)
        Thread.Sleep(100);
      // Polls every 100 ms for up to ten seconds, then requires exactly count files holding the
      // message, so an extra entry fails the test as well.
      Assert.Equal(count, Logged(folder, message));
    }
  }
}
