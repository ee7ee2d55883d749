using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace GPS.Tests
{
  /// <summary>
  /// The smartphone app's surroundings: a fresh AppStore.sdf made from the shipped schema beside
  /// the program, and its forms run on a UI thread of their own.
  /// </summary>
  static class Phone
  {
    public static string Folder
    {
      get { return Path.GetDirectoryName(typeof(GPSSampleSmartphone.Database).Assembly.Location); }
    }

    public static void FreshDatabase()
    {
      string file = Path.Combine(Folder, "AppStore.sdf");
      File.Delete(file);
      SqliteConnection.CreateFile(file);
      Sql(File.ReadAllText(Path.Combine(Folder, "AppStore.sql")));
    }

    public static void Sql(string sql)
    {
      using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(Folder, "AppStore.sdf")))
      {
        c.Open();
        new SqliteCommand(sql, c).ExecuteNonQuery();
      }
    }

    /// <summary>Creates and shows a form on a new UI thread that runs until the form closes.</summary>
    public static T Show<T>(Func<T> create) where T : Form
    {
      T form = null;
      ManualResetEvent shown = new ManualResetEvent(false);
      Thread ui = new Thread(() =>
      {
        form = create();
        form.Shown += delegate { shown.Set(); };
        Application.Run(form);
      });
      ui.SetApartmentState(ApartmentState.STA);
      ui.IsBackground = true;
      ui.Start();
      shown.WaitOne(10000);
      return form;
    }

    public static R On<R>(Control c, Func<R> f)
    {
      return (R)c.Invoke(f);
    }

    /// <summary>Waits up to ten seconds for the condition, read on the control's thread.</summary>
    public static bool WaitFor(Control c, Func<bool> condition)
    {
      DateTime until = DateTime.Now.AddSeconds(10);
      while (!On(c, condition) && DateTime.Now < until)
        Thread.Sleep(100);
      return On(c, condition);
    }
  }
}
