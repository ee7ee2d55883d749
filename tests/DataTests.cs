/*
 * Checks the Poi and Recipients tables through their aggregates: storing, renaming and deleting by
 * Rowid, listing by Pos, the database file's size and compaction, rollback of a batch that holds a
 * bad row, and a dropped table. xUnit makes a new DataTests for each test, so Phone.FreshDatabase
 * runs before every one. Each test expects to start with no rows.
 */
using System;
using System.Linq;
using GPSSampleSmartphone;
using Xunit;

namespace GPS.Tests
{
  public class DataTests
  {
    public DataTests() { Phone.FreshDatabase(); }

    [Fact]
    public void PoiIsInsertedUpdatedListedCountedAndDeleted()
    {
      Poi poi = new Poi();
      poi.Rowid = Guid.NewGuid();
      // These values carry more decimals than are kept: 51.500912345 reads back as 51.5009 and
      // -0.12456 as -0.1246, rounded to four places.
      poi.Lat_ = 51.500912345m;
      poi.Long_ = -0.12456m;
      poi.Name = "Home";
      poi.Update();
      PoiAggregate all = new PoiAggregate();
      Assert.Equal(1, all.Count());

      // As frmmanagepois edits it: an instance read back, renamed, and stored by Update.
      Poi read = all.GetAll().Single();
      Assert.Equal(poi.Rowid, read.Rowid);
      Assert.Equal(51.5009m, read.Lat_);
      Assert.Equal(-0.1246m, read.Long_);
      read.Name = "Work";
      // The Rowid is unchanged, so Update rewrites the stored row and the count stays at one.
      read.Update();
      Assert.Equal("Work", all.GetAll().Single().Name);
      Assert.Equal(1, all.Count());

      read.Delete();
      Assert.Equal(0, all.Count());
      Assert.Empty(all.GetAll());
    }

    [Fact]
    public void RecipientsAreListedInPosOrderAndUpdatedByRowid()
    {
      // The rows are stored in Pos order 1, 2, 0, so the ordered listing has to sort by Pos rather
      // than return them in insertion order.
      foreach (var r in new[] { Tuple.Create("b@x.org", "Bob", 1), Tuple.Create("c@x.org", "Cy", 2), Tuple.Create("a@x.org", "Al", 0) })
      {
        Recipients rec = new Recipients();
        rec.Rowid = Guid.NewGuid();
        rec.Email = r.Item1;
        rec.Fileas = r.Item2;
        rec.Pos = r.Item3;
        rec.Update();
      }
      RecipientsAggregate all = new RecipientsAggregate();
      Assert.Equal(3, all.Count());
      Recipients[] ordered = all.GetAllOrdered();
      Assert.Equal(new[] { "Al", "Bob", "Cy" }, ordered.Select(r => r.Fileas));

      // Once Al (Pos 0) is deleted, Cy's -1 sorts ahead of Bob's 1. A total of two rows shows that
      // the update kept its Rowid and added no new row.
      ordered[2].Email = "cy@x.org";
      ordered[2].Pos = -1;
      ordered[2].Update();
      ordered[0].Delete();
      ordered = all.GetAllOrdered();
      Assert.Equal(new[] { "cy@x.org", "b@x.org" }, ordered.Select(r => r.Email));
      Assert.Equal(2, all.GetAll().Length);
    }

    /// <summary>The base class's file methods, as a table class derived from it reaches them.</summary>
    class Store : Database
    {
      public bool Present() { return Database_Present(); }
      public string Size() { return Database_Size(); }
      public void Compacted() { Compact(); }
    }

    [Fact]
    public void TheDatabaseFileIsFoundSizedAndCompactedInPlace()
    {
      Poi poi = new Poi(51.5m, -0.1m, "Home", Guid.NewGuid());
      poi.Update();
      Store store = new Store();
      Assert.True(store.Present());
      // The size text uses whole kilobytes from integer division, so a file of 20500 bytes would
      // read "20.0 KB (20500 Bytes)".
      long bytes = new System.IO.FileInfo(System.IO.Path.Combine(Phone.Folder, "AppStore.sdf")).Length;
      Assert.Equal(bytes / 1024 + ".0 KB (" + bytes + " Bytes)", store.Size());
      store.Compacted();
      store.Dispose();
      Assert.Equal("Home", new PoiAggregate().GetAll().Single().Name);
    }

    [Fact]
    public void ABatchWithAFailingRowIsRolledBackAndEndsCleanly()
    {
      // Each failure shows its error and asks to copy the SQL: OK, then No.
      System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer();
      // A Windows Forms timer ticks through the loop that each message box runs while it is shown.
      // Each tick clicks a single OK or No button and returns, so every box gets one answer per
      // tick.
      boxes.Interval = 100;
      boxes.Tick += delegate
      {
        foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
          foreach (System.Windows.Forms.Button b in f.Controls.OfType<System.Windows.Forms.Button>())
            if (b.Text == "OK" || b.Text == "No")
            {
              b.PerformClick();
              return;
            }
      };
      boxes.Start();
      Guid key = Guid.NewGuid();
      // The second row repeats the first one's key.
      new PoiAggregate().BulkInsert(new[] { new Poi(1m, 1m, "A", key), new Poi(2m, 2m, "B", key), new Poi(3m, 3m, "C", Guid.NewGuid()) });
      new RecipientsAggregate().BulkInsert(new[] { new Recipients("a@x.org", "A", 0, key), new Recipients("b@x.org", "B", 1, key), new Recipients("c@x.org", "C", 2, Guid.NewGuid()) });
      boxes.Stop();
      // Row C had a key of its own, yet it is absent: the duplicate key rolled back the whole
      // batch, in both tables.
      Assert.Equal(0, new PoiAggregate().Count());
      Assert.Equal(0, new RecipientsAggregate().Count());
    }

    [Fact]
    public void AMissingTableIsReportedAsMissing()
    {
      Assert.True(new PoiAggregate().DoesTableExist());
      Phone.Sql("DROP TABLE POI");
      PoiAggregate all = new PoiAggregate();
      Assert.False(all.DoesTableExist());
      // Assert.Throws matches the type Exception exactly, not a subtype.
      Assert.Equal("Table POI Does Not Exist", Assert.Throws<Exception>(() => all.Count()).Message);
      Assert.True(new RecipientsAggregate().DoesTableExist());
    }
  }
}
