/*
 * Drives the phone app's forms through Phone: a main Form1 with or without a GPS fix, and dialogs
 * answered by handlers registered before the click that opens them. Results are checked against
 * the database and against the enabled state of the main menu's items. xUnit makes a new
 * ListsTests for each test, so each starts from Phone.FreshDatabase. The recipients test feeds the
 * contact picker through the PHONE_CONTACTS file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GPSSampleSmartphone;
using Xunit;

namespace GPS.Tests
{
  /// <summary>Save As POI, the POI's screen and the Recipiants screen, through their forms.</summary>
  public class ListsTests
  {
    public ListsTests() { Phone.FreshDatabase(); }

    static void AddPoi(string name)
    {
      Poi poi = new Poi();
      poi.Rowid = Guid.NewGuid();
      poi.Lat_ = 51.5m;
      poi.Name = name;
      poi.Update();
    }

    static string[] Names(Recipients[] recs) { return recs.Select(r => r.Fileas).ToArray(); }

    static void Close(Form form) { Phone.On(form, () => { form.Close(); return 0; }); }

    [Fact]
    public void SaveAsPoiStoresTheFixUnderTheNameGivenAndCancelStoresNothing()
    {
      Form1 main = Phone.Main(Phone.Fix);
      // With no POI stored, the POIs item starts disabled; saving one enables it.
      Assert.False(Phone.Enabled(main, "mnuoptions", "mnupois"));
      string shown = null;
      Phone.On(main, () =>
      {
        Phone.Answer(f => f is frmeditpoi, d =>
        {
          shown = Phone.Get<Label>(d, "latitudesel").Text + " " + Phone.Get<Label>(d, "longitudesel").Text;
          Phone.Get<TextBox>(d, "tbnamesel").Text = "Bridge";
          Phone.Get<MenuItem>(d, "mnok").PerformClick();
        });
        return 0;
      });
      Phone.Click(main, "mnusavepoi");
      // The coordinates shown in the dialog come from Phone.Fix, and the saved Lat_ checked below
      // matches the shown latitude.
      Assert.Equal("51.5009 -0.1243", shown);
      // This second save is cancelled, and the single POI found below shows that Cancel stored
      // nothing.
      Phone.On(main, () => { Phone.Answer(f => f is frmeditpoi, d => Phone.Get<MenuItem>(d, "mnucancel").PerformClick()); return 0; });
      Phone.Click(main, "mnusavepoi");

      Poi saved = new PoiAggregate().GetAll().Single();
      Assert.Equal("Bridge", saved.Name);
      Assert.Equal(51.5009m, saved.Lat_);
      Assert.True(Phone.Enabled(main, "mnuoptions", "mnupois"));
      Phone.Click(main, "exitMenuItem");
    }

    [Fact]
    public void WithNoFixSaveAsPoiAsksFirstAndNoStopsIt()
    {
      Form1 main = Phone.Main();
      string asked = null;
      Phone.On(main, () =>
      {
        // The question box is picked out as the open form that has a No button.
        Phone.Answer(f => f.Controls.OfType<Button>().Any(b => b.Text == "No"), box =>
        {
          asked = Phone.Get<string>(box, "msgbox_text");
          box.Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
        });
        return 0;
      });
      Phone.Click(main, "mnusavepoi");
      Assert.Equal(0, new PoiAggregate().Count());
      Phone.Click(main, "exitMenuItem");
      Assert.Equal("Position is not currently validated, proceed?", asked);
    }

    [Fact]
    public void PoisScreenRenamesAndDeletesAndTheMainMenuFollows()
    {
      AddPoi("Bridge");
      AddPoi("Cafe");
      Form1 main = Phone.Main(Phone.Fix);
      Phone.On(main, () =>
      {
        Phone.Answer(f => f is frmmanagepois, pois =>
        {
          DataGrid grid = Phone.Get<DataGrid>(pois, "dataGrid1");
          // Cafe's row is looked up in the grid's data source rather than assumed, because the
          // listing order is the aggregate's.
          int cafe = ((Poi[])grid.DataSource).ToList().FindIndex(p => p.Name == "Cafe");
          grid.CurrentCell = new DataGridCell(cafe, 0);
          Phone.Answer(f => f is frmeditpoi, d =>
          {
            Phone.Get<TextBox>(d, "tbnamesel").Text = "Corner Cafe";
            Phone.Get<MenuItem>(d, "mnok").PerformClick();
          });
          Phone.Get<MenuItem>(pois, "mnuedit").PerformClick();
          // Reading DataSource again shows that the grid was rebound to the renamed rows after the
          // edit.
          Assert.Contains("Corner Cafe", ((Poi[])grid.DataSource).Select(p => p.Name));
          // Each delete removes the current row, so two clicks empty the table. With no rows left,
          // the grid hides and Edit and Delete are disabled.
          Phone.Get<MenuItem>(pois, "mnudelete").PerformClick();
          Phone.Get<MenuItem>(pois, "mnudelete").PerformClick();
          Assert.False(grid.Visible);
          Assert.False(Phone.Get<MenuItem>(pois, "mnuedit").Enabled);
          Assert.False(Phone.Get<MenuItem>(pois, "mnudelete").Enabled);
          Phone.Get<MenuItem>(pois, "mnuback").PerformClick();
        });
        return 0;
      });
      // Checked before the click that opens the screen, while both POIs still exist. The zero
      // count and the disabled item afterwards follow from the deletes.
      Assert.True(Phone.Enabled(main, "mnuoptions", "mnupois"));
      Phone.Click(main, "mnupois");
      Assert.Equal(0, new PoiAggregate().Count());
      Assert.False(Phone.Enabled(main, "mnuoptions", "mnupois"));
      Phone.Click(main, "exitMenuItem");
    }

    [Fact]
    public void RecipiantsScreenAddsEditsAndDeletesAndSendLocationFollows()
    {
      string contacts = Path.GetTempFileName();
      File.WriteAllLines(contacts, new[] { "Ann Example,ann@example.org", "Ben Example,ben@example.org" });
      Environment.SetEnvironmentVariable("PHONE_CONTACTS", contacts);
      Form1 main = Phone.Main(Phone.Fix);
      // Send location stays disabled while no recipient is stored.
      Assert.False(Phone.Enabled(main, "mnuoptions", "mnusendlocation"));
      string newemail = null;
      Phone.On(main, () =>
      {
        Phone.Answer(f => f is frmmanagerecipiants, recs =>
        {
          DataGrid grid = Phone.Get<DataGrid>(recs, "dataGrid1");
          Phone.Answer(f => f.Text == "Contacts", pick =>
          {
            // Picks the second contact, Ben Example, and clicks the picker's first menu item,
            // Select.
            pick.Controls.OfType<ListBox>().Single().SelectedIndex = 1;
            pick.Menu.MenuItems[0].PerformClick();
          });
          Phone.Get<MenuItem>(recs, "mnuaddnew").PerformClick();
          Phone.Answer(f => f is frmeditrecipiant, d =>
          {
            newemail = Phone.Get<TextBox>(d, "tbemailsel").Text;
            Phone.Get<TextBox>(d, "tbnamesel").Text = "Cara";
            Phone.Get<TextBox>(d, "tbemailsel").Text = "cara@example.org";
            Phone.Get<MenuItem>(d, "mnok").PerformClick();
          });
          // A blank new recipient opens the edit dialog with "@" already in its email box.
          // newemail records this, and it is checked after the screen closes.
          Phone.Get<MenuItem>(recs, "mnuaddnewblank").PerformClick();
          Assert.Equal(new[] { "Ben Example", "Cara" }, Names((Recipients[])grid.DataSource));

          // Row 0 is Ben Example: its email is changed, then row 1, Cara, is deleted, leaving Ben
          // as the only recipient.
          grid.CurrentCell = new DataGridCell(0, 0);
          Phone.Answer(f => f is frmeditrecipiant, d =>
          {
            Phone.Get<TextBox>(d, "tbemailsel").Text = "ben@example.net";
            Phone.Get<MenuItem>(d, "mnok").PerformClick();
          });
          Phone.Get<MenuItem>(recs, "mnuedit").PerformClick();
          grid.CurrentCell = new DataGridCell(1, 0);
          Phone.Get<MenuItem>(recs, "mnudelete").PerformClick();
          Phone.Get<MenuItem>(recs, "mnuback").PerformClick();
        });
        return 0;
      });
      Phone.Click(main, "mnurecipiants");
      Assert.Equal("@", newemail);
      Recipients ben = new RecipientsAggregate().GetAllOrdered().Single();
      Assert.Equal("ben@example.net", ben.Email);
      Assert.True(Phone.Enabled(main, "mnuoptions", "mnusendlocation"));
      Phone.Click(main, "exitMenuItem");
    }

    [Fact]
    public void MoveUpAndDownSwapPosWithTheNeighbourEvenAfterADelete()
    {
      int pos = 0;
      foreach (string name in new[] { "A", "B", "C", "D" })
      {
        Recipients r = new Recipients();
        r.Rowid = Guid.NewGuid();
        r.Fileas = name;
        r.Pos = pos++;
        r.Update();
      }
      frmmanagerecipiants form = Phone.Show(() => new frmmanagerecipiants());
      DataGrid grid = Phone.Get<DataGrid>(form, "dataGrid1");
      Func<string[]> order = () => Names(new RecipientsAggregate().GetAllOrdered());
      // Selects a row through Phone.On and returns whether Move up and Move down are enabled for
      // that row.
      Func<int, bool[]> at = row => Phone.On(form, () =>
      {
        grid.CurrentCell = new DataGridCell(row, 0);
        return new[] { Phone.Get<MenuItem>(form, "mnumoveup").Enabled, Phone.Get<MenuItem>(form, "menumovedown").Enabled };
      });

      // The first row can only move down, and the last row can only move up.
      Assert.Equal(new[] { false, true }, at(0));
      Assert.Equal(new[] { true, false }, at(3));
      at(1);
      // Deleting B leaves a gap in Pos (0, 2, 3), so a move must swap Pos with the listed
      // neighbour rather than step by one. First A's 0 and C's 2 trade places, then D's 3 and A's
      // 2.
      Phone.Click(form, "mnudelete");
      Assert.Equal(new[] { "A", "C", "D" }, order());
      at(0);
      Phone.Click(form, "menumovedown");
      Assert.Equal(new[] { "C", "A", "D" }, order());
      at(2);
      Phone.Click(form, "mnumoveup");
      Assert.Equal(new[] { "C", "D", "A" }, order());

      // A new one after a delete still goes after the others, and moves up past the last.
      Phone.On(form, () =>
      {
        Phone.Answer(f => f is frmeditrecipiant, d =>
        {
          Phone.Get<TextBox>(d, "tbnamesel").Text = "E";
          Phone.Get<MenuItem>(d, "mnok").PerformClick();
        });
        Phone.Get<MenuItem>(form, "mnuaddnewblank").PerformClick();
        return 0;
      });
      // With three rows before E, a Pos taken from the row count would be 3, which is A's own. E
      // must still list after A and, when moved up, trade places with it.
      Assert.Equal(new[] { "C", "D", "A", "E" }, order());
      at(3);
      Phone.Click(form, "mnumoveup");
      Assert.Equal(new[] { "C", "D", "E", "A" }, order());
      Close(form);
    }
  }
}
