/*
 * Checks DataPager's paging over a table of 25 rows made once per run, along with its row order,
 * filters and record totals.
 */
using System.Data;
using System.Linq;
using Xunit;

public class PagerTests
{
    static readonly string Table = "pager_" + System.Guid.NewGuid().ToString("N");

    static PagerTests()
    {
        // generate_series fills ids 1 to 25 with names n1 to n25; this is PostgreSQL syntax.
        new RENRELOR.Base.DB.Common().ExecuteNonQuery("create table " + Table + " (id int primary key, name varchar(20)); "
            + "insert into " + Table + " select i, 'n' || i from generate_series(1, 25) i");
    }

    static int[] Ids(DataView view)
    {
        return view.Cast<DataRowView>().Select(r => System.Convert.ToInt32(r["id"])).ToArray();
    }

    [Fact]
    public void PagesInKeyOrderWithFilterAndTotal()
    {
        RENRELOR.Base.Paper.DataPager page3 = new RENRELOR.Base.Paper.DataPager(Table, "id", "id, name", 10, 3);
        // Pages run in descending id, so page 1 holds 25..16, page 2 holds 15..6, and page 3 of
        // size 10 holds 5..1.
        Assert.Equal(new[] { 5, 4, 3, 2, 1 }, Ids(page3.Execute2DataView("")));
        Assert.Equal(25, page3.RecordTotalNum);

        RENRELOR.Base.Paper.DataPager page4 = new RENRELOR.Base.Paper.DataPager(Table, "id", "id, name", 10, 4);
        // A page past the end is empty but still reports the full total.
        Assert.Equal(0, page4.Execute2DataView("").Count);
        Assert.Equal(25, page4.RecordTotalNum);

        RENRELOR.Base.Paper.DataPager filtered = new RENRELOR.Base.Paper.DataPager(Table, "id", "id, name", 10, 1);
        Assert.Equal(new[] { 12, 11, 10, 9, 8, 7 }, Ids(filtered.Execute2DataView("id between 7 and 12")));
        // The filter limits both the rows and RecordTotalNum, here ids 7 to 12.
        Assert.Equal(6, filtered.RecordTotalNum);
        // ExcuteSQL2ALl ignores paging and returns every matching row, also in descending order.
        Assert.Equal(25, filtered.ExcuteSQL2ALl("").Count);
        Assert.Equal(new[] { 3, 2, 1 }, Ids(filtered.ExcuteSQL2ALl("id < 4")));
    }
}
