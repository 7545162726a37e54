<%@ Page Language="C#" %>
<script runat="server">
    // Writes ?text=T through Common.WriteLog (Plugin/logs/demo.log), ErrorLog (Log/Default.aspx-<date>.log) and LogOp (Log/site.log).
    protected void Page_Load(object sender, EventArgs e)
    {
        string text = Request.QueryString["text"] ?? "";
        RENRELOR.Base.Common.WriteLog("", "demo.log", text);
        try
        {
            try { throw new InvalidOperationException("inner " + text); }
            catch (Exception inner) { throw new Exception(text, inner); }
        }
        catch (Exception ex)
        {
            new RENRELOR.Base.ErrorLog(ex, Session, Request).LogErrorToFile();
        }
        RENRELOR.Base.LogOp.Info("Logs.aspx", text);
        Response.Write("logged");
    }
</script>
