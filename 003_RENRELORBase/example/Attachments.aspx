<%@ Page Language="C#" %>
<script runat="server">
    // The attachments of group ?group=G (default "demo"), stored under type "Demo".
    protected void Page_Load(object sender, EventArgs e)
    {
        new RENRELOR.Base.FileUploader().InitFile(Files, Request.QueryString["group"] ?? "demo", "Demo");
    }
</script>
<html>
<head runat="server"><title>Attachments</title></head>
<body><form runat="server">
    <rs:FileUploader ID="Files" runat="server" InsertButtonText="上传" InsertButtonCssClass="button" />
</form></body>
</html>
