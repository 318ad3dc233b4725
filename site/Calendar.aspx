<%@ Page Language="C#" %>
<html>
<head><title>Calendar</title></head>
<body>
<p><a href="Default.aspx">News</a></p>
<c4f:Calendar ID="Calendar" runat="server" DetailPage="Default.aspx" />
</body>
</html>
