/*
 * Windows service host with the same wiring as the console runner. GPS text is forwarded to every
 * connected client, the first connection starts the reader, and a count of zero stops it. OnStart
 * only starts the socket server, so the reader waits for a client.
 */
using System.ServiceProcess;
using System.ComponentModel;


namespace GPSd
{
  public class Service1 : ServiceBase
  {
    IContainer components = null;
    WebServer ws = new WebServer();
    WorkerProcessGPS wp = new WorkerProcessGPS();

    public Service1()
    {
      InitializeComponent();
      wp.GPSChanged += new WorkerProcessGPS.GPSEventHandler(wp_GPSChanged);
      ws.ConnectionsChanged += new WebServer.ConnectionsEventHandler(ws_ConnectionsChanged);
    }
    private void wp_GPSChanged(object sender, string message)
    {
      ws.GPSMessage(message);
    }

    private void ws_ConnectionsChanged(object sender,int connectionscount)
    {
      if (connectionscount == 0)
        wp.Stop();
      else
        if (!wp.Running)
          wp.Start();
    }


    /// <summary>
    /// Disposing the reader closes the serial port if it is still open, before the base service is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        wp.Dispose();
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.ServiceName = "GPSd Server";
    }
    protected override void OnStart(string[] args)
    {
      ws.Start();
    }
    protected override void OnStop()
    {
      // Stopping the server closes every client; the reader is then stopped if it was still
      // running.
      ws.Stop();
      if (wp.Running)
        wp.Stop();
    }

  }
}
