/*
 * TCP server that accepts clients on a background thread and sends each GPS message to all of
 * them. Every accepted socket is wrapped in a ProcessClientRequest and kept in a list that is
 * guarded by locking on the list itself; the accept thread, the disconnect handler and GPSMessage
 * all take that lock. Each add or removal raises ConnectionsChanged with the new count, which the
 * hosts use to start and stop the GPS reader.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Net;


namespace GPSd
{
  public class WebServer
  {
    /// <summary>
    /// Read once when the object is built; a missing tcpport setting converts to 0, and binding
    /// port 0 lets the operating system pick a port.
    /// </summary>
    int port = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["tcpport"]);


    /// <summary>
    /// Set only after the bind succeeds, so Stop returns at once if the listener never started.
    /// </summary>
    bool running = false;
    Thread wsthread = null;
    Socket listensocket = null;
    List<ProcessClientRequest> connections = null;

    public event ConnectionsEventHandler ConnectionsChanged;

    public WebServer()
    {
      connections = new List<ProcessClientRequest>();
    }

    public int Port 
    {
      get { return port; }
      set { port = value; }
    }


    public void Start()
    {
      wsthread = new Thread(new ThreadStart(this.run));
      wsthread.Name = "GPSd Socket Server";
      wsthread.IsBackground = true;
      wsthread.Start();
    }
    public void Stop()
    {
      if (!running)
        return;
      running = false;
      if (wsthread == null)
        return;
      // The thread is usually blocked in Accept, so it is aborted and joined before the listening
      // socket is closed below.
      wsthread.Abort();
      wsthread.Join();
      // Frees the port and ends every client's connection.
      listensocket.Close();
      lock (connections)
        foreach (ProcessClientRequest cl in connections)
          cl.Close();
      Elements.Log("GPSd Server Stopped");
    }

    public void GPSMessage(string message)
    {
      // A failed send removes that client from connections inside this loop, and a foreach would
      // throw on the changed list. Walking from the end keeps the clients not yet sent to in place.
      // The lock keeps the accept thread from changing the list meanwhile.
      lock (connections)
      for (int i=connections.Count-1;i>=0;i--)
      {
        ProcessClientRequest cl = connections[i];
        cl.GPSMessage(message);
      }
    }


    void run()
    {
      listensocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

			IPEndPoint server = new IPEndPoint(IPAddress.Any, port);
			try
			{
        listensocket.Bind(server);
        running = true;        
			}
			catch
			{
        Elements.Log("Could Not Start Socket Listener");
				return;
			}

			// The operating system caps this backlog at its own maximum queue of pending
			// connections.
			listensocket.Listen(int.MaxValue);

      Elements.Log("Listening Port " + port);

      while (running)
      {
        Socket clientsocket = listensocket.Accept();
        ProcessClientRequest pc = new ProcessClientRequest(clientsocket);
        pc.ClientDisconnected += new ProcessClientRequest.DisconnectedEventHandler(pc_ClientDisconnected);
        lock (connections)
        {
        connections.Add(pc);
        // Raised inside the lock so the count passed matches the list at that moment.
        ConnectionsChanged(this, connections.Count);
        }
      }
    }

    void pc_ClientDisconnected(object sender)
    {
      ProcessClientRequest pc = (ProcessClientRequest)sender;
      int removeit = 0;
      lock (connections)
      {
      // Finds the list position of the client whose ID matches the sender.
      foreach (ProcessClientRequest cl in connections)
      {
        if (cl.ID == pc.ID)
          break;
        removeit++;
      }
      connections.RemoveAt(removeit);
      ConnectionsChanged(this, connections.Count);
      }
    }
    public delegate void ConnectionsEventHandler(object sender, int connectionscount);

  }
}
