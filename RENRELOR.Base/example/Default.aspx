<%@ Page Language="C#" Inherits="RENRELOR.Base.Page" %>
<%-- Behind the licence check of RENRELOR.Base.Page: without a registration it redirects to Plugin/no_right.html. --%>
<html>
<head runat="server"><title>RENRELOR.Base.Page</title></head>
<body><form runat="server">Registered.</form></body>
</html>
