<%@ Page Language="C#" %>
<html>
<head><title>Members</title></head>
<body>
<p><a href="Default.aspx">News</a></p>
<form runat="server">
    <c4f:MembershipManagement ID="Members" runat="server" />
</form>
</body>
</html>
