using System;
using System.IO;
using System.Reflection;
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
    /// <summary>A fix at 51.5009 N, 0.1243 W.</summary>
    public static readonly string[] Fix = {
      "$GPGGA,120005.00,5130.0540,N,00007.4550,W,1,05,1.1,35.0,M,47.0,M,,*4D",
      "$GPRMC,120005.00,A,5130.0540,N,00007.4550,W,1.5,45.0,141226,,,A*78" };

    /// <summary>The main screen, its GPS replaying these sentences; with some, once it shows a fix.</summary>
    public static GPSSampleSmartphone.Form1 Main(params string[] nmea)
    {
      string file = Path.GetTempFileName();
      File.WriteAllLines(file, nmea);
      Environment.SetEnvironmentVariable("PHONE_NMEA", file);
      GPSSampleSmartphone.Form1 main = Show(() => new GPSSampleSmartphone.Form1());
      Control status = main.Controls["status"];
      Xunit.Assert.True(WaitFor(main, () => status.Text.Contains("Latitude") || nmea.Length == 0));
      return main;
    }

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

    /// <summary>A control or menu item of a form (or a message box's text), by its field's name.</summary>
    public static T Get<T>(Form form, string name)
    {
      return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// On the UI thread: once a form that matches is open (a dialog the next click shows), runs
    /// answer on it. A timer of the UI thread keeps ticking while the dialog is modal.
    /// </summary>
    public static void Answer(Func<Form, bool> match, Action<Form> answer)
    {
      System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
      t.Interval = 100;
      t.Tick += delegate
      {
        foreach (Form f in Application.OpenForms)
          if (f.Visible && match(f))
          {
            t.Stop();
            answer(f);
            return;
          }
      };
      t.Start();
    }

    /// <summary>Clicks a menu item on the form's thread and returns when its handler has.</summary>
    public static void Click(Form form, string item)
    {
      On(form, () => { Get<MenuItem>(form, item).PerformClick(); return 0; });
    }

    /// <summary>Opens the menu (its Popup handler sets what is enabled) and says if item is.</summary>
    public static bool Enabled(Form form, string menu, string item)
    {
      return On(form, () =>
      {
        typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance)
          .Invoke(Get<MenuItem>(form, menu), new object[] { EventArgs.Empty });
        return Get<MenuItem>(form, item).Enabled;
      });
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
