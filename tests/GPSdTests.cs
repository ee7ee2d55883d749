/*
 * Runs Service1 in an AppDomain of its own, set by App.config to a TCP port and to either a fake
 * NMEA file or a serial port, and checks what clients receive and what the service logs. It then
 * drives WebServer directly and follows its ConnectionsChanged count as clients connect, close and
 * fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace GPS.Tests
{
  /// <summary>Service1 as the service host runs it: OnStart, then OnStop.</summary>
  public class ServiceHost : MarshalByRefObject
  {
    /// <summary>
    /// Derived so that the test can call Service1's OnStart and OnStop itself.
    /// </summary>
    class Hosted : GPSd.Service1
    {
      public void Begin() { OnStart(null); }
      public void End() { OnStop(); }
    }
    Hosted service = new Hosted();
    public void Start() { service.Begin(); }
    public void Stop() { service.End(); }
  }

  public class GPSdTests
  {
    static readonly string[] Sentences = {
      "$GPGGA,120005.00,5130.0540,N,00007.4550,W,1,05,1.1,35.0,M,47.0,M,,*4D",
      "$GPRMC,120005.00,A,5130.0540,N,00007.4550,W,1.5,45.0,141226,,,A*78",
      "$GPGSA,A,3,04,05,09,12,17,,,,,,,,1.9,1.1,1.6*30" };

    static Socket Connect(int port)
    {
      Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      // A read that gets nothing for five seconds throws instead of blocking the test.
      s.ReceiveTimeout = 5000;
      s.Connect(IPAddress.Loopback, port);
      return s;
    }

    /// <summary>One line as sent, its CRLF included.</summary>
    static string ReadLine(Socket s)
    {
      StringBuilder sb = new StringBuilder();
      byte[] b = new byte[1];
      // Reads one byte at a time so that nothing past the CRLF is consumed. A closed connection
      // ends the loop and returns whatever had arrived.
      while (!sb.ToString().EndsWith("\r\n") && s.Receive(b) == 1)
        sb.Append((char)b[0]);
      return sb.ToString();
    }

    static ServiceHost Start(string log, out int port, string fakefile, string serialport)
    {
      port = Isolated.FreePort();
      ServiceHost host = Isolated.Create<ServiceHost>(Isolated.Domain(
        "tcpport", port.ToString(), "fakefile", fakefile, "serialport", serialport));
      host.Start();
      // Start returns only once the service has logged that it is listening on its port, so
      // clients can connect straight away.
      Isolated.WaitLogged(log, "Listening Port " + port, 1);
      return host;
    }

    static string Replay()
    {
      string f = Path.GetTempFileName();
      File.WriteAllText(f, string.Join("\r\n", Sentences) + "\r\n");
      return f;
    }

    [Fact]
    public void ReplaysTheFileToEveryClientALineASecondAndLoops()
    {
      string log = Isolated.EventLogFolder();
      int port;
      ServiceHost host = Start(log, out port, Replay(), "");
      using (Socket first = Connect(port))
      {
        Assert.Equal(Sentences[0] + "\r\n", ReadLine(first));
        using (Socket second = Connect(port))
        {
          // Timed from just after the first sentence. Sentences 1 and 2, the idle second at the
          // reopen and sentence 0 again come to about four seconds, inside the 2500 to 5000 ms
          // allowed.
          Stopwatch sw = Stopwatch.StartNew();
          Assert.Equal(Sentences[1] + "\r\n", ReadLine(first));
          Assert.Equal(Sentences[1] + "\r\n", ReadLine(second));
          Assert.Equal(Sentences[2] + "\r\n", ReadLine(first));
          Assert.Equal(Sentences[2] + "\r\n", ReadLine(second));
          // At the end the file is opened again (a second with nothing sent), then replays.
          Assert.Equal(Sentences[0] + "\r\n", ReadLine(first));
          Assert.Equal(Sentences[0] + "\r\n", ReadLine(second));
          Assert.InRange(sw.ElapsedMilliseconds, 2500, 5000);
        }
      }
      // Logged once: the second client joined the replay that was already running, and the reopen
      // at the end of the file logs nothing new.
      Assert.Equal(1, Isolated.Logged(log, "Starting GPS Using Fake"));
      host.Stop();
    }

    [Fact]
    public void ClientGoneIsRemovedAndTheLastOneGoneStopsTheReplay()
    {
      string log = Isolated.EventLogFolder();
      int port;
      ServiceHost host = Start(log, out port, Replay(), "");
      using (Socket client = Connect(port))
        ReadLine(client);
      Isolated.WaitLogged(log, "127.0.0.1 Disconnected", 1);
      // Gives the stopped replay time to end, so the start logged for the next client is a second
      // one.
      Thread.Sleep(1500);
      // The reader had stopped, so the next client starts it again.
      using (Socket client = Connect(port))
      {
        Assert.EndsWith("\r\n", ReadLine(client));
        Assert.Equal(2, Isolated.Logged(log, "Starting GPS Using Fake"));
        host.Stop();
        Isolated.WaitLogged(log, "GPSd Server Stopped", 1);
        Thread.Sleep(1200);
        // OnStop stops the replay too and ends the connection: nothing more arrives.
        while (client.Available > 0) client.Receive(new byte[4096]);
        // After the 1.2 s wait and the drain, Receive returns 0 only if the service closed the
        // connection. A connection still open but silent would throw on the five-second timeout
        // instead.
        Assert.Equal(0, client.Receive(new byte[4096]));
      }
    }

    [Fact]
    public void SerialPortThatCannotOpenIsLoggedAndTheNextClientTriesAgain()
    {
      string log = Isolated.EventLogFolder();
      int port;
      ServiceHost host = Start(log, out port, "", "/dev/no-such-gps");
      using (Socket first = Connect(port))
      {
        Isolated.WaitLogged(log, "Could Not Open /dev/no-such-gps", 1);
        // Each new client tries the serial port again, so the second connection logs a second
        // failure while the first is still open.
        using (Socket second = Connect(port))
          Isolated.WaitLogged(log, "Could Not Open /dev/no-such-gps", 2);
      }
      host.Stop();
    }

    [Fact]
    public void AFailedSendSkipsNoOtherClient()
    {
      GPSd.WebServer ws = new GPSd.WebServer();
      ws.Port = Isolated.FreePort();
      int count = 0;
      ws.ConnectionsChanged += delegate(object sender, int c) { count = c; };
      ws.Start();
      Thread.Sleep(500);
      List<Socket> clients = new List<Socket>();
      for (int i = 0; i < 3; i++)
      {
        clients.Add(Connect(ws.Port));
        while (count < i + 1) Thread.Sleep(10);
      }
      clients[1].Close();
      for (int i = 0; i < 5; i++)
      {
        ws.GPSMessage("line " + i + "\r\n");
        Thread.Sleep(100);
      }
      // Sending to the closed middle client fails and removes it, which drops the count to two.
      // The clients on either side of it still get every line, in order.
      Assert.Equal(2, count);
      foreach (Socket s in new Socket[] { clients[0], clients[2] })
        for (int i = 0; i < 5; i++)
          Assert.Equal("line " + i + "\r\n", ReadLine(s));
      ws.Stop();
    }

    [Fact]
    public void ClientsComingAndGoingWhileMessagesAreSentLeaveTheListRight()
    {
      GPSd.WebServer ws = new GPSd.WebServer();
      ws.Port = Isolated.FreePort();
      // Starts at -1 so that the final 0 must come from a ConnectionsChanged event.
      int count = -1;
      ws.ConnectionsChanged += delegate(object sender, int c) { count = c; };
      ws.Start();
      Thread.Sleep(500);
      bool done = false;
      new Thread(() =>
      {
        for (int i = 0; i < 300; i++)
          Connect(ws.Port).Close();
        done = true;
      }).Start();
      while (!done)
        ws.GPSMessage("line\r\n");
      // After the churn ends, these messages reach any closed sockets still listed, and those
      // sockets are removed, leaving a count of 0.
      for (int i = 0; i < 5; i++)
      {
        ws.GPSMessage("line\r\n");
        Thread.Sleep(100);
      }
      Assert.Equal(0, count);
      ws.Stop();
    }
  }
}
