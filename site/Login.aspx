<%@ Page Language="C#" %>
<html>
<head><title>Sign in</title></head>
<body>
<form runat="server">
    <asp:Login ID="Login" runat="server" />
</form>
</body>
</html>
