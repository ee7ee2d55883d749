/*
 * Runs GPSdClient's entry point in an AppDomain of its own, pointed by App.config at a TcpListener
 * the test owns. It checks what the client prints: a connecting line, then only GPRMC sentences,
 * whole even when split across reads, and the messages for a refused or a closed connection.
 * ClientHost lives in that domain behind a proxy, so its Console redirection touches that domain
 * alone.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace GPS.Tests
{
  /// <summary>GPSdClient's Main with its console: output kept, Return pressed by the test.</summary>
  public class ClientHost : MarshalByRefObject
  {
    class Keyboard : TextReader
    {
      public ManualResetEvent Return = new ManualResetEvent(false);
      /// <summary>
      /// Blocks Main's console read until PressReturn sets the event, then hands back an empty
      /// line.
      /// </summary>
      public override string ReadLine() { Return.WaitOne(); return ""; }
    }
    StringWriter output = new StringWriter();
    Keyboard keyboard = new Keyboard();
    Thread main;

    public void Start()
    {
      Console.SetOut(output);
      Console.SetIn(keyboard);
      // Main runs on a thread of its own, so Start returns while the client is still reading the
      // network.
      main = new Thread(() => typeof(GPSdClient.Runner).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
      main.Start();
    }
    public string Output { get { lock (output) return output.ToString(); } }
    public bool PressReturn()
    {
      keyboard.Return.Set();
      // Returns true only if Main ends within five seconds of Return being pressed.
      return main.Join(5000);
    }
  }

  public class GPSdClientTests
  {
    const string Rmc1 = "$GPRMC,120005.00,A,5130.0540,N,00007.4550,W,1.5,45.0,141226,,,A*78";
    const string Rmc2 = "$GPRMC,120010.00,A,5130.0660,N,00007.4340,W,1.5,45.0,141226,,,A*7F";
    const string Gga = "$GPGGA,120005.00,5130.0540,N,00007.4550,W,1,05,1.1,35.0,M,47.0,M,,*4D";

    static ClientHost Start(int port)
    {
      ClientHost client = Isolated.Create<ClientHost>(Isolated.Domain(
        "tcpaddress", "127.0.0.1", "tcpport", port.ToString()));
      client.Start();
      return client;
    }

    static string WaitFor(ClientHost client, string text)
    {
      DateTime until = DateTime.Now.AddSeconds(10);
      // Polls every 50 ms for up to ten seconds. The output is returned either way, so the asserts
      // that follow report a miss.
      while (!client.Output.Contains(text) && DateTime.Now < until)
        Thread.Sleep(50);
      return client.Output;
    }

    static void Send(Socket s, string text)
    {
      s.Send(Encoding.ASCII.GetBytes(text));
      // The pause lets the client take each send as a read of its own before the next one arrives.
      Thread.Sleep(200);
    }

    static string[] Lines(string output)
    {
      // Drops carriage returns and the final newline so that the output compares line by line.
      return output.Replace("\r", "").TrimEnd('\n').Split('\n');
    }

    [Fact]
    public void PrintsOnlyTheGprmcSentencesItReceives()
    {
      TcpListener server = new TcpListener(IPAddress.Loopback, Isolated.FreePort());
      server.Start();
      int port = ((IPEndPoint)server.LocalEndpoint).Port;
      ClientHost client = Start(port);
      using (Socket s = server.AcceptSocket())
      {
        Send(s, Gga + "\r\n");
        Send(s, Rmc1 + "\r\n");
        Send(s, "$GPGSA,A,3,04,05,09,12,17,,,,,,,,1.9,1.1,1.6*30\r\n");
        Send(s, Rmc2 + "\r\n");
        WaitFor(client, Rmc2);
        Assert.Equal(new[] { "Connecting To 127.0.0.1:" + port, Rmc1, Rmc2 }, Lines(client.Output));
        Assert.True(client.PressReturn());
      }
      server.Stop();
    }

    [Fact]
    public void EverySentenceOfOneReadIsPrintedAndASplitOneIsKept()
    {
      TcpListener server = new TcpListener(IPAddress.Loopback, Isolated.FreePort());
      server.Start();
      int port = ((IPEndPoint)server.LocalEndpoint).Port;
      ClientHost client = Start(port);
      using (Socket s = server.AcceptSocket())
      {
        // One read holds two whole GPRMC sentences, a GGA and the first 30 characters of Rmc1. The
        // rest of Rmc1 follows in the next send, and the client must print it once, whole.
        Send(s, Rmc1 + "\r\n" + Gga + "\r\n" + Rmc2 + "\r\n" + Rmc1.Substring(0, 30));
        Send(s, Rmc1.Substring(30) + "\r\n");
        WaitFor(client, Rmc1 + "\n" + Rmc2 + "\n" + Rmc1);
        Assert.Equal(new[] { "Connecting To 127.0.0.1:" + port, Rmc1, Rmc2, Rmc1 }, Lines(client.Output));
      }
      server.Stop();
      client.PressReturn();
    }

    [Fact]
    public void NoServerPrintsUnableToConnect()
    {
      // FreePort gives a port that nothing listens on, so the connection is refused.
      ClientHost client = Start(Isolated.FreePort());
      string output = WaitFor(client, "Unable to connect to server.");
      Assert.Contains("Unable to connect to server.", output);
      Assert.True(client.PressReturn());
    }

    [Fact]
    public void ServerClosingPrintsDisconencted()
    {
      TcpListener server = new TcpListener(IPAddress.Loopback, Isolated.FreePort());
      server.Start();
      ClientHost client = Start(((IPEndPoint)server.LocalEndpoint).Port);
      // Disposing the accepted socket after one sentence closes the connection from the server's
      // side.
      using (Socket s = server.AcceptSocket())
        Send(s, Rmc1 + "\r\n");
      server.Stop();
      Assert.Contains("Disconencted", WaitFor(client, "Disconencted"));
      Assert.True(client.PressReturn());
    }
  }
}
