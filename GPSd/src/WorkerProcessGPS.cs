/*
 * Raises GPSChanged with GPS text from one of two sources chosen by app settings. If fakefile is
 * set, a background thread replays that file one line per second and loops at its end. Otherwise
 * the thread opens the configured serial port, and the port's DataReceived callback forwards each
 * chunk of bytes as ASCII while the thread idles. Start spawns a new thread each time and Stop
 * only clears Running; each thread checks that flag and whether it is still the current thread,
 * then releases its port or file. Dispose also closes the serial port.
 */
using System;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.IO;
using System.Configuration;


namespace GPSd
{
  public class WorkerProcessGPS : IDisposable
  {
    public event GPSEventHandler GPSChanged;

    SerialPort sp = null;  
    private bool disposed = false;
    bool running = false;
    TextReader streamreader = null;


    ThreadStart ts = null;
    Thread t = null;
    Thread previous = null;

    System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();

    /// <summary>
    /// Reread from the fakefile setting on each thread start; a null or empty value selects the
    /// serial port instead.
    /// </summary>
    string fakefile = "";
 
    public WorkerProcessGPS()
    {
    }


    public void Start()
    {
      // A thread still winding down after Stop is waited for by the new one, so the two never
      // hold the port or the file at once.
      previous = t;
      ts = new ThreadStart(this.run);
      t = new Thread(ts);
      t.Name = "GPS listener";
      t.IsBackground = true;
      Running = true;
      t.Start();
    }
    public void Stop()
    {
      // Only clears the flag. The thread notices within its next sleep (10 ms for serial, about 1
      // s for replay) and closes the port or the file itself; a thread that a later Start has
      // replaced ends the same way.
      Running = false;
    }

    public bool Running
    {
      get { return running; }
      set { running = value; }
    }


    private void run()
    {
      if (previous != null)
        previous.Join();

      fakefile = ConfigurationSettings.AppSettings["fakefile"];
      if (!string.IsNullOrEmpty(fakefile))
      {
        Elements.Log("Starting GPS Using Fake " + fakefile);
        // Comparing t with the current thread lets a thread replaced by a newer Start exit even
        // while Running is true again.
        while (Running && t == Thread.CurrentThread)
        {
          Read();
          Thread.Sleep(1000);
        }
        if (streamreader != null)
          streamreader.Close();
        streamreader = null;
      }
      else
      {
      if (!opensp())
      {
        // Clearing the flag lets the hosts see the reader as stopped, so the next connection
        // change calls Start and retries the port.
        Running = false;
        return;
      }
      while (Running && t == Thread.CurrentThread)
        Thread.Sleep(10);
      closesp();
      }
    }



    bool opensp()
    {
      string serialport = ConfigurationSettings.AppSettings["serialport"];
      Elements.Log("Starting GPS Using " + serialport);
      sp = new SerialPort(serialport);
      sp.ReadBufferSize = 64;
      sp.BaudRate = 9600;
      sp.DataBits = 8;
      sp.Parity = Parity.None;
      sp.StopBits = StopBits.One;
      sp.DtrEnable = true;
      sp.Handshake = Handshake.None;

      try 
      {
        sp.Open();
        sp.BreakState = true;	

      } 
      catch 
      {
        Elements.Log("Could Not Open " + serialport);
        return false;
      }

      // Bytes buffered before the handler is attached are dropped, so clients only get data read
      // from this point on.
      sp.DiscardInBuffer();
      sp.DataReceived +=new SerialDataReceivedEventHandler(sp_DataReceived);
      
      return true;
    }


    void closesp()
    {
      if (sp == null)
        return;
      try
      {
          // Any exception while detaching the handler is ignored so the port is still closed and
          // disposed.
          sp.DataReceived -= new SerialDataReceivedEventHandler(sp_DataReceived);
      }
      catch
      {
      }
      if (sp.IsOpen)
      {
        Elements.Log("Closing Serial Port");
        sp.Close();
      }
      sp.Dispose();
    }


    void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
    	// Reads whatever is buffered when the event fires; the chunk need not end at a line break
    	// and is forwarded as it is.
    	byte[] bytes = new byte[sp.BytesToRead];
      int numberofbytes = sp.Read(bytes,0,bytes.Length); 
      if (numberofbytes > 0)
      {
        // ASCIIEncoding turns any byte above 127 into a question mark.
        pushit(ASCII.GetString(bytes,0,numberofbytes));
      }
    }

    void pushit(string message)
    {
      // Handlers run on the thread that calls this, which is the serial callback thread or the
      // replay thread.
      GPSChanged(this, message);
    }

    public void Read()
    {
      // Trace: the first call has no reader, so line stays empty and the file is opened without
      // sending anything. Later calls each send one line with CRLF added back. At end of file, or
      // at a blank line, the file is reopened and the next call starts the replay over from the
      // top.
      string line = "";
      if (streamreader != null)
        line = streamreader.ReadLine();
      if (line == null || line.Length == 0)
      {
        if (streamreader != null)
          streamreader.Close();
        streamreader = new StreamReader(fakefile);
      }
      else
      {
        pushit(line + "\r\n");
      }
    }


    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void Dispose(bool disposing)
    {
      // Calls after the first do nothing.
      if (disposed)
        return;

      if (disposing)
      {
        Elements.Log("Dispose WorkerProcess GPS");
        closesp();
      }
      disposed = true;
    }
    public delegate void GPSEventHandler(object sender, string message);
  }
}
