<%@ Page Language="C#" Inherits="selraria.aspx.sys.PwdEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
<form id="Form1" runat="server">
<asp:Image ID="Image1" runat="server" Visible="false" />
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="旧密码" /></td><td><asp:TextBox ID="txtOldPwd" runat="server" TextMode="Password" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="新密码" /></td><td><asp:TextBox ID="txtNew" runat="server" TextMode="Password" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="确认新密码" /></td><td><asp:TextBox ID="txtReNew" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Button ID="btnOK" runat="server" Text="确定" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="重置" OnClick="btnCancel_Click" />
</form>
<script><%= msg %></script>
</body>
</html>
