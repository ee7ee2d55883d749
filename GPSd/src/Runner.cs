/*
 * Console host used under a debugger. It wires the GPS reader to the socket server so that GPS
 * text is broadcast to clients, and it keeps the reader running only while at least one client is
 * connected.
 */
using System;

namespace GPSd
{
  public class Runner
  {

    WebServer ws = new WebServer();
    WorkerProcessGPS wp = new WorkerProcessGPS();

    public void Run()
    {
      wp.GPSChanged += new WorkerProcessGPS.GPSEventHandler(wp_GPSChanged);
      ws.ConnectionsChanged += new WebServer.ConnectionsEventHandler(ws_ConnectionsChanged);
      ws.Start();
      Console.WriteLine("Press Return To Terminate");
      Console.ReadLine();
      ws.Stop();
      if (wp.Running)
        wp.Stop();
      wp.Dispose();
    }

    private void ws_ConnectionsChanged(object sender, int connectionscount)
    {
      // Start is skipped when the reader is already running, because each Start spawns a new
      // thread that replaces the current one.
      if (connectionscount == 0)
        wp.Stop();
      else
        if (!wp.Running)
          wp.Start();
    }
    private void wp_GPSChanged(object sender, string message)
    {
      ws.GPSMessage(message);
    }


  }
}
