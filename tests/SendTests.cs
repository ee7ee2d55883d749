/*
 * Drives Send Location and Geocaches from the main screen's menu. The constructor seeds a fresh
 * database with two recipients and two points of interest, and sets two mail accounts. Each dialog
 * test queues an answer on the UI thread and then clicks the menu item that opens the modal form.
 * The answer then reads the form or fills it in from inside the modal loop. CommaCulture makes
 * later form threads format numbers with a decimal comma, and Dispose undoes that.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GPSSampleSmartphone;
using Xunit;

namespace GPS.Tests
{
  /// <summary>Send Location and Geocaches, from the main screen's menu as the program runs them.</summary>
  public class SendTests : IDisposable
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly seeded
    /// database.
    /// </summary>
    public SendTests()
    {
      Phone.FreshDatabase();
      // The send test expects the accounts in this order and picks index 1 to get the second one.
      Environment.SetEnvironmentVariable("PHONE_MAIL_ACCOUNTS", "Personal,Work");
      int pos = 0;
      foreach (string name in new[] { "Ann", "Ben" })
      {
        Recipients r = new Recipients();
        r.Rowid = Guid.NewGuid();
        r.Fileas = name;
        r.Email = name.ToLower() + "@example.org";
        // Pos counts up from 0, so the recipients are expected back in seeding order.
        r.Pos = pos++;
        r.Update();
      }
      // Tower Bridge and Greenwich: 2.1 and 5.5 miles from the fix.
      foreach (var p in new[] { Tuple.Create("Tower Bridge", 51.5055m, -0.0754m), Tuple.Create("Greenwich", 51.4779m, -0.0015m) })
      {
        Poi poi = new Poi();
        poi.Rowid = Guid.NewGuid();
        poi.Name = p.Item1;
        poi.Lat_ = p.Item2;
        poi.Long_ = p.Item3;
        poi.Update();
      }
    }

    /// <summary>The phone's forms that a test opens next run in a culture with a decimal comma.</summary>
    static void CommaCulture()
    {
      // Phone.Show starts a new thread, which picks up this default. That is why a distance of 2.1
      // miles is expected as "2,1 Miles".
      CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
    }

    public void Dispose()
    {
      // Clears the default so later threads no longer get the comma culture.
      CultureInfo.DefaultThreadCurrentCulture = null;
    }

    static void Answer(Form main, Func<Form, bool> match, Action<Form> answer)
    {
      // A Windows Forms timer ticks only on the thread that created it, so Phone.Answer is run
      // there through Invoke. Answers must be queued before Click, which blocks until the modal
      // dialog closes.
      Phone.On(main, () => { Phone.Answer(match, answer); return 0; });
    }

    static bool HasButton(Form f, string text)
    {
      return f.Controls.OfType<Button>().Any(b => b.Text == text);
    }

    static void Press(Form f, string text)
    {
      // Single throws unless exactly one button has this text.
      f.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
    }

    [Fact]
    public void SendLocationListsTheChoicesAndShowsTheDistanceToTheChosenPoi()
    {
      Form1 main = Phone.Main(Phone.Fix);
      string[] recipients = null, pois = null, accounts = null, miles = null;
      bool send = false, sendWithNoAccount = true;
      Answer(main, f => f is frmsendlocation, d =>
      {
        send = Phone.Get<MenuItem>(d, "mnusend").Enabled;
        ComboBox cbpois = Phone.Get<ComboBox>(d, "cbpois");
        Label lbmiles = Phone.Get<Label>(d, "lbmiles");
        recipients = ((Recipients[])Phone.Get<ComboBox>(d, "cbrecipiants").DataSource).Select(r => r.Fileas).ToArray();
        pois = ((Poi[])cbpois.DataSource).Select(p => p.Name).ToArray();
        accounts = Phone.Get<ComboBox>(d, "cbaccounts").Items.Cast<string>().ToArray();
        miles = new string[3];
        // Going from 2 down to 0 makes each assignment change the selection if the placeholder
        // starts selected. The last read then gives the placeholder's empty label.
        for (int i = 2; i >= 0; i--)
        {
          cbpois.SelectedIndex = i;
          miles[i] = lbmiles.Text;
        }
        Phone.Get<MenuItem>(d, "mnucancel").PerformClick();
      });
      Phone.Click(main, "mnusendlocation");
      // With no accounts configured, the second opening should leave Send disabled.
      Environment.SetEnvironmentVariable("PHONE_MAIL_ACCOUNTS", "");
      Answer(main, f => f is frmsendlocation, d =>
      {
        sendWithNoAccount = Phone.Get<MenuItem>(d, "mnusend").Enabled;
        Phone.Get<MenuItem>(d, "mnucancel").PerformClick();
      });
      Phone.Click(main, "mnusendlocation");
      Phone.Click(main, "exitMenuItem");

      Assert.True(send);
      Assert.False(sendWithNoAccount);
      Assert.Equal(new[] { "Ann", "Ben" }, recipients);
      // The order of the points is not asserted, so both lists are sorted first; the miles checks
      // below match each entry by name.
      Assert.Equal(new[] { "-- Please Select --", "Tower Bridge", "Greenwich" }.OrderBy(n => n), pois.OrderBy(n => n));
      Assert.Equal(new[] { "Personal", "Work" }, accounts);
      Assert.Equal("", miles[0]);
      Assert.Equal(pois[1] == "Tower Bridge" ? "2.1 Miles" : "5.5 Miles", miles[1]);
      Assert.Equal(pois[2] == "Tower Bridge" ? "2.1 Miles" : "5.5 Miles", miles[2]);
    }

    [Fact]
    public void SendMailsTheMessageDistancePhotoAndMapToTheChosenRecipient()
    {
      // A unique folder lets Single() find only this test's mail.
      string outbox = Path.Combine(Path.GetTempPath(), "outbox-" + Guid.NewGuid().ToString("N"));
      Environment.SetEnvironmentVariable("PHONE_OUTBOX", outbox);
      // Deleting the photo first means the File.Exists check at the end shows that sending saved
      // it.
      File.Delete(Path.Combine(Phone.Folder, "capturepic.jpg"));
      CommaCulture();
      Form1 main = Phone.Main(Phone.Fix);
      string sent = null;
      Answer(main, f => f is frmsendlocation, d =>
      {
        Phone.Get<ComboBox>(d, "cbrecipiants").SelectedIndex = 1;
        ComboBox cbpois = Phone.Get<ComboBox>(d, "cbpois");
        cbpois.SelectedIndex = ((Poi[])cbpois.DataSource).ToList().FindIndex(p => p.Name == "Tower Bridge");
        Phone.Get<ComboBox>(d, "cbaccounts").SelectedIndex = 1;
        // Queued before mnusend is clicked, because that click opens the next modal form and does
        // not return until the form closes.
        Phone.Answer(f => f is frmsendlocation1, m =>
        {
          Phone.Get<TextBox>(m, "tbmessage").Text = "Hello";
          Phone.Get<CheckBox>(m, "cbphoto").Checked = true;
          // The message box is recognised by its OK button, and its text is read from the
          // msgbox_text field.
          Phone.Answer(f => HasButton(f, "OK"), box =>
          {
            sent = Phone.Get<string>(box, "msgbox_text");
            Press(box, "OK");
          });
          Phone.Get<MenuItem>(m, "menuItem1").PerformClick();
        });
        Phone.Get<MenuItem>(d, "mnusend").PerformClick();
      });
      Phone.Click(main, "mnusendlocation");
      Phone.Click(main, "exitMenuItem");

      Assert.Equal("Message sent!", sent);
      string mail = File.ReadAllText(Directory.GetFiles(outbox).Single());
      string photo = Path.Combine(Phone.Folder, "capturepic.jpg");
      // The distance uses the culture's comma, while the map coordinates keep a point: -7.4550/60
      // = -0.12425.
      Assert.StartsWith("Account: Work\r\nTo: ben@example.org\r\nSubject: My Location\r\nAttachment: " + photo + "\r\n\r\n" +
        "Hello\r\n\r\n" +
        "2,1 Miles from location to Tower Bridge (as the crow flys) \r\n\r\n" +
        "Photo Attached Of Location\r\n" +
        "Click For Map Of Approximate Location\r\n\r\n" +
        "http://maps.live.com/default.aspx?v=2&cp=51.5009~-0.12425&", mail);
      Assert.EndsWith("\r\n\r\nCreated By Sample Author http://www.sampleauthor.example\r\n\r\n", mail);
      Assert.True(File.Exists(photo));
    }

    [Fact]
    public void EveryQuickTermAppendsItsPhrase()
    {
      frmsendlocation1 f = Phone.Show(() => new frmsendlocation1());
      string message = Phone.On(f, () =>
      {
        // Clicks every quick-term item in menu order; the expected message is their phrases joined
        // by spaces.
        foreach (MenuItem item in Phone.Get<MenuItem>(f, "menuItem2").MenuItems)
          item.PerformClick();
        f.Close();
        return f.Message;
      });
      Assert.Equal("On My Way Running Late I Am Currently Here Lost Meet Me Here Stuck Just Left Please direct me from here", message);
    }

    [Fact]
    public void GeocachesOpensTheBrowserAtTheFixAndWithNoFixAsksFirst()
    {
      // Goes four folders up from the build output to the stubs folder and puts it first on a
      // ':'-separated PATH. The browser log file shows which address was opened.
      string stubs = Path.GetFullPath(Path.Combine(Phone.Folder, "..", "..", "..", "..", "stubs"));
      Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
      string browser = Path.GetTempFileName();
      Environment.SetEnvironmentVariable("PHONE_BROWSER_LOG", browser);

      // With no sentences, Main's wait ends at once, so there is no valid position.
      Form1 main = Phone.Main();
      string asked = null;
      Answer(main, f => HasButton(f, "No"), box =>
      {
        asked = Phone.Get<string>(box, "msgbox_text");
        Press(box, "No");
      });
      Phone.Click(main, "mnugeocache");
      Phone.Click(main, "exitMenuItem");
      // Leaves time for any browser launch before asserting that the log is still empty.
      Thread.Sleep(1000);
      Assert.Equal("Position Is Not Currently Valid, Lookup Anyway?", asked);
      Assert.Equal("", File.ReadAllText(browser));

      CommaCulture();
      main = Phone.Main(Phone.Fix);
      Phone.Click(main, "mnugeocache");
      Phone.Click(main, "exitMenuItem");
      // Polls because the browser may write the log after the click has returned.
      DateTime until = DateTime.Now.AddSeconds(10);
      while (File.ReadAllText(browser) == "" && DateTime.Now < until)
        Thread.Sleep(100);
      Assert.Equal("http://www.geocaching.com/seek/nearest.aspx?lat=51.5009&lon=-0.12425\n", File.ReadAllText(browser));
    }
  }
}
