/*
 * Logs a message to the console when a debugger is attached, and otherwise to the Windows event
 * log as an information entry.
 */
using System;
using System.Diagnostics;

namespace GPSd
{
  public class Elements
  {

    public static void Log(string message)
    {
      if (Debugger.IsAttached)
      {
        Console.WriteLine(message);
        return;
      }
        

      EventLog el = new EventLog();
      el.Source = "GPSd Server";
      el.WriteEntry(message,EventLogEntryType.Information);
      el.Close();
      el.Dispose();
    }




  }
}
