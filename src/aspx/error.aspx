<%@ Page Language="C#" Inherits="selraria.aspx.error" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>错误</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="系统出现错误,请与管理员联系!" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" OnClientClick="history.back(); return false;" />
</form>
</body>
</html>
