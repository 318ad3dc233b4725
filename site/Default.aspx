<%@ Page Language="C#" %>
<html>
<head><title>News</title></head>
<body>
<p><a href="Gallery.aspx">Gallery</a> | <a href="Calendar.aspx">Calendar</a> | <a href="Members.aspx">Members</a> | <a href="Login.aspx">Sign in</a></p>
<c4f:News ID="News" runat="server" />
</body>
</html>
