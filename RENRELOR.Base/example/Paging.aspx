<%@ Page Language="C#" %>
<script runat="server">
    // ?page=N shows page N of Demo_Item, 10 rows a page; ?max=N keeps the rows with id <= N.
    protected void Page_Load(object sender, EventArgs e)
    {
        RENRELOR.Base.AspNetPager.InitPaper(Pager);
        Pager.PageSize = 10;
        Pager.CurrentPageIndex = RENRELOR.Base.Page.ConvertToInt32(Request.QueryString["page"] ?? "1");
        RENRELOR.Base.AspNetPager paging = new RENRELOR.Base.AspNetPager(Pager, "Demo_Item", "id", "id, name");
        string where = "";
        if (Request.QueryString["max"] != null)
        {
            where = "id <= @max";
            paging.Add2Parameter_Int32("@max", RENRELOR.Base.Page.ConvertToInt32(Request.QueryString["max"]));
        }
        paging.BindGridView(Grid, where);
    }
</script>
<html>
<head runat="server"><title>Paging</title></head>
<body><form runat="server">
    <rs:GridView ID="Grid" runat="server">
        <Columns>
            <asp:BoundField DataField="id" HeaderText="id" />
            <asp:BoundField DataField="name" HeaderText="name" />
        </Columns>
    </rs:GridView>
    <webdiyer:AspNetPager ID="Pager" runat="server" />
</form></body>
</html>
