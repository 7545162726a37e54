/*
 * Tests RENRELOR.Base's static helpers for dates, fixed-width strings, SQL text and value
 * conversion. Two tests need ASP.NET: ReplaceSQLCode reading a request and a session, and
 * CheckboxListField bound inside a GridView. Both run through InOwnDomain, which executes a static
 * method in a fresh application domain and brings back the value it stores under result.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using RENRELOR.Base;
using Xunit;

public class StrDateSqlTests
{
    [Fact]
    public void DateRules()
    {
        // Century rule: 1900 is not a leap year, 2000 is.
        Assert.Equal(28, DateOP.DaysInMonth(2, 1900));
        Assert.Equal(29, DateOP.DaysInMonth(2, 2000));
        Assert.Equal(29, DateOP.DaysInMonth(2, 2024));
        Assert.Equal(30, DateOP.DaysInMonth(4, 2023));
        // 19 December 2026 is a Saturday and the 18th a Friday; WeekDay gives 0 for Sunday the
        // 20th.
        Assert.False(DateOP.isWorkDay(new DateTime(2026, 12, 19)));
        Assert.True(DateOP.isWorkDay(new DateTime(2026, 12, 18)));
        Assert.Equal(0, DateOP.WeekDay(new DateTime(2026, 12, 20)));
        Assert.Equal("星期五", DateOP.CHSWeekNameByDay("Friday"));
        Assert.Equal("", DateOP.CHSWeekNameByDay("Someday"));
    }

    [Fact]
    public void StringLengthsAndNames()
    {
        // A Chinese character counts as two, so 中a has length 3.
        Assert.Equal(3, StrOp.GetLength("中a"));
        Assert.Equal("中文a", StrOp.GetFixedLength("中文abc", 5));
        // 中文 fills the width of 4 and ... is added; a width of 0 leaves the text whole.
        Assert.Equal("中文...", StrOp.getFixedLengthTitle("中文abc", 4));
        Assert.Equal("中文abc", StrOp.getFixedLengthTitle("中文abc", 0));
        // Both backslash and slash separate folders.
        Assert.Equal("b.txt", StrOp.GetFileName(@"C:\a\b.txt"));
        Assert.Equal("y.doc", StrOp.GetFileName("/x/y.doc"));
        Assert.Equal("中文a", ConvertOp.GetStringLength("中文abc", 5));
        Assert.Equal(32, RENRELOR.Base.Common.DesEncrypt("abc").Length);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", RENRELOR.Base.Common.DesEncrypt("abc"));
    }

    [Fact]
    public void SqlValuesAndConversions()
    {
        // Surrounding spaces and |~| are removed, and the single quote is doubled.
        Assert.Equal("O''Brien", SQLOp.ReplaceSql(" O'Brien|~| "));
        Assert.Equal("", SQLOp.ReplaceSql(null));
        Assert.Equal("50\\%", SQLOp.ReplaceLikeValueSql("50%"));
        // A count of 0 leaves the query as it is; a positive count wraps it in a ROWNUM limit.
        Assert.Equal("select 1", SQLOp.Generate_Top_Select_Oracle("select 1", 0));
        Assert.Equal("SELECT * FROM (select 1) WHERE ROWNUM <= 5", SQLOp.Generate_Top_Select_Oracle("select 1", 5));
        // Text that is not a number gives 0, DBNull gives 0m, and an empty date string gives 31
        // December 9999 rather than an error.
        Assert.Equal(0, ConvertOp.Convert2Int("x"));
        Assert.Equal(12, ConvertOp.Convert2Int("12"));
        Assert.Equal(0m, ConvertOp.Convert2Decimal(DBNull.Value));
        Assert.False(ConvertOp.Convert2Boolean("yes"));
        Assert.Equal(new DateTime(9999, 12, 31), ConvertOp.Convert2DateTime(""));
    }

    // A request or a bound web control in the test process lets Mono's System.Web take over
    // ConfigurationManager, so each runs in a domain of its own and leaves its "result" there.
    static object InOwnDomain(CrossAppDomainDelegate run)
    {
        // The new domain takes this domain's setup, so it has the same base folder and config
        // file; it is unloaded even when the callback throws.
        AppDomain domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(run);
            return domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void SqlCodeTakesQueryStringAndSessionValues()
    {
        // Spaces inside ${ } are allowed, and the quote in the session value is doubled, as
        // O''Zhao shows.
        Assert.Equal("p='77' and q='77' and a='O''Zhao'", InOwnDomain(ReplaceSqlCodeInARequest));
    }

    static void ReplaceSqlCodeInARequest()
    {
        HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/a.aspx", "iPid=77"), new HttpResponse(TextWriter.Null));
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        context.Session["AgentName"] = "O'Zhao";
        // ReplaceSQLCode gets no context argument, so the request and session are installed as the
        // current context.
        HttpContext.Current = context;
        AppDomain.CurrentDomain.SetData("result", SQLOp.ReplaceSQLCode("p='${ Request.QueryString[\"iPid\"] }' and q='${Request.QueryString[\"iPid\"]}' and a='${Session[\"AgentName\"]}'"));
    }

    [Fact]
    public void CheckBoxListShowsTheBoundValue()
    {
        // Of the field's three items, the first and third are selected, matching the two kinds in
        // the bound value.
        Assert.Equal("True,False,True", InOwnDomain(BindCheckBoxList));
    }

    static void BindCheckBoxList()
    {
        DataTable table = new DataTable();
        table.Columns.Add("Kinds");
        table.Rows.Add("新闻类,常规文章类");
        GridView grid = new GridView { AutoGenerateColumns = false, DataSource = table };
        grid.Columns.Add(new TemplateField { ItemTemplate = new CheckboxListField { FieldName = "Kinds", CheckBoxID = "kinds" } });
        grid.DataBind();
        CheckBoxList list = (CheckBoxList)grid.Rows[0].FindControl("kinds");
        AppDomain.CurrentDomain.SetData("result", string.Join(",", list.Items.Cast<ListItem>().Select(i => i.Selected)));
    }

    [Fact]
    public void DataTableThroughXml()
    {
        DataTable table = new DataTable("Item");
        table.Columns.Add("Name");
        table.Rows.Add("a");
        table.Rows.Add("b");
        string xml = XmlOP.ConvertDataTable2Xml(table);
        Assert.Contains("<Name>b</Name>", xml);

        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        // Strips a leading byte-order mark U+FEFF, if the XML text starts with one, before LoadXml
        // parses it.
        doc.LoadXml(xml.TrimStart((char)0xFEFF));
        // The root's InnerXml holds the row elements, which are read back as two rows; a single
        // row node gives one row.
        DataTable back = XmlOP.CreatDataTableFromXmlString(doc.DocumentElement.InnerXml);
        Assert.Equal(2, back.Rows.Count);
        Assert.Equal("b", back.Rows[1]["Name"]);
        Assert.Equal("a", XmlOP.CreatDataTableFromXmlNode(doc.DocumentElement.FirstChild).Rows[0]["Name"]);
    }
}
