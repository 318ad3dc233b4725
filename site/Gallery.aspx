<%@ Page Language="C#" %>
<html>
<head><title>Gallery</title></head>
<body>
<p><a href="Default.aspx">News</a></p>
<form runat="server">
    <c4f:Gallery ID="Gallery" runat="server" />
</form>
</body>
</html>
