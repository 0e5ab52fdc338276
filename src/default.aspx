<%@ Page Language="C#" Inherits="selraria._default" %>
<%@ Register TagPrefix="vac" Namespace="Vincent.AutoAuthCode" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= Session["title"] %></title></head>
<body>
<form id="Form1" runat="server">
<asp:Image ID="Image2" runat="server" Visible="false" />
<h2><asp:Label ID="Label3" runat="server" Text="假期管理系统" /></h2>
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="用户名" /></td><td><input id="tb_user" type="text" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="密&nbsp;&nbsp;码" /></td><td><input id="tb_password" type="password" runat="server" /></td></tr>
<tr><td>验证码</td><td><vac:AuthCode ID="AuthCode1" runat="server" /></td></tr>
<tr><td></td><td>
<asp:Button ID="btn_ok" runat="server" Text="登录" OnClick="Submit1_ServerClick" />
<asp:Button ID="btn_cancel" runat="server" Text="重置" OnClick="btn_cancel_Click" />
<asp:HyperLink ID="link_pwd" runat="server" NavigateUrl="aspx/sys/password.aspx" Text="忘记密码" />
</td></tr>
</table>
<p><asp:Label ID="lb_sm" runat="server" /></p>
<asp:Image ID="Image3" runat="server" Visible="false" />
<p><asp:Label ID="Label7" runat="server" /><asp:Label ID="lb_copy" runat="server" /></p>
</form>
<script><%= msg %></script>
</body>
</html>
