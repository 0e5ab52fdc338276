<%@ Page Language="C#" Inherits="selraria.aspx.sys.password" %>
<%@ Register TagPrefix="vac" Namespace="Vincent.AutoAuthCode" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>找回密码</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="用户名" /></td><td><asp:TextBox ID="tb_perid" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_perid" ErrorMessage="请输入用户名!" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="邮箱" /></td><td><asp:TextBox ID="tb_email" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tb_email" ErrorMessage="请输入邮箱!" Display="Dynamic" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="tb_email" ErrorMessage="邮箱格式不正确!"
  ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" Display="Dynamic" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="验证码" /></td><td><vac:AuthCode ID="AuthCode1" runat="server" /></td></tr>
</table>
<asp:Button ID="btn_pwd" runat="server" Text="发送密码" OnClick="btn_pwd_Click" />
<asp:Button ID="btn_close" runat="server" Text="关闭" CausesValidation="false" OnClientClick="window.top.close(); return false;" />
</form>
<script><%= msg %></script>
</body>
</html>
