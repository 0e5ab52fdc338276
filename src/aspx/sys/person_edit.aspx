<%@ Page Language="C#" Inherits="selraria.aspx.sys.person_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>人员信息</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label6" runat="server" Text="人员信息" />
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="员工编号" /></td><td><asp:TextBox ID="txtUserid" runat="server" /><asp:Label ID="Label7" runat="server" Text="*" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="姓名" /></td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label5" runat="server" Text="部门" /></td><td><asp:DropDownList ID="ddl_dept" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="电话" /></td><td><asp:TextBox ID="txttel" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="职务" /></td><td><asp:TextBox ID="txtduty" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblpwd" runat="server" Text="密码" /></td><td><asp:TextBox ID="txtPwd" runat="server" TextMode="Password" />
<asp:Button ID="btn_pwd" runat="server" Text="重置密码" OnClick="btn_pwd_Click" /></td></tr>
</table>
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="bnt_Save_Click" />
<asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.top.close(); return false;" />
</form>
<script><%= msg %></script>
</body>
</html>
