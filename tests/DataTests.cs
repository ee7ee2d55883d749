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

      ordered[2].Email = "cy@x.org";
      ordered[2].Pos = -1;
      ordered[2].Update();
      ordered[0].Delete();
      ordered = all.GetAllOrdered();
      Assert.Equal(new[] { "cy@x.org", "b@x.org" }, ordered.Select(r => r.Email));
      Assert.Equal(2, all.GetAll().Length);
    }

    [Fact]
    public void AMissingTableIsReportedAsMissing()
    {
      Assert.True(new PoiAggregate().DoesTableExist());
      Phone.Sql("DROP TABLE POI");
      PoiAggregate all = new PoiAggregate();
      Assert.False(all.DoesTableExist());
      Assert.Equal("Table POI Does Not Exist", Assert.Throws<Exception>(() => all.Count()).Message);
      Assert.True(new RecipientsAggregate().DoesTableExist());
    }
  }
}
