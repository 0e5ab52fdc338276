<%@ Page Language="C#" Inherits="selraria.aspx.sys.system_menu_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单编辑</title></head>
<body>
<form id="Form1" runat="server">
<table>
<tr><td><asp:Label ID="Label3" runat="server" Text="上级菜单" /></td><td><asp:DropDownList ID="ddl_parent" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="菜单名称" /><asp:Label ID="lbl_child" runat="server" /></td><td><asp:TextBox ID="txt_menu_name" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_address" runat="server" Text="链接地址" /></td><td><asp:TextBox ID="txt_url" runat="server" Width="300" /></td></tr>
<tr><td><asp:Label ID="lbl_sort" runat="server" Text="排序号" /></td><td><asp:TextBox ID="txt_sort_id" runat="server" /></td></tr>
</table>
<asp:Button ID="btnsave" runat="server" Text="保存" OnClick="btnsave_Click" />
</form>
<script><%= msg %></script>
</body>
</html>
