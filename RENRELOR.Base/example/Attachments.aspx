<%@ Page Language="C#" %>
<script runat="server">
    // The attachments of group ?group=G (default "demo"), stored under type "Demo".
    // Group "limited" takes at most 2 files of .txt or .csv, 1 M each.
    protected void Page_Load(object sender, EventArgs e)
    {
        RENRELOR.Base.FileUploader uploader = new RENRELOR.Base.FileUploader();
        uploader.InitFile(Files, Request.QueryString["group"] ?? "demo", "Demo");
        if (Files.GroupGuid == "limited")
        {
            uploader.AllowFileCount = 2;
            uploader.AllowFileSize = 1;
            uploader.AllowFileLst = ".txt,.csv";
        }
    }
</script>
<html>
<head runat="server"><title>Attachments</title></head>
<body><form runat="server">
    <rs:FileUploader ID="Files" runat="server" InsertButtonText="上传" InsertButtonCssClass="button" />
</form></body>
</html>
