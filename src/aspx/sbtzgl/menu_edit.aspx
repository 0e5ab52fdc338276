<%@ Page Language="C#" Inherits="selraria.aspx.sbtzgl.menu_edit" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单维护</title></head>
<body>
<form id="Form1" runat="server">
<table><tr><td style="vertical-align:top;width:260px">
<iewc:TreeView ID="tvMenu" runat="server" AutoPostBack="true" />
</td><td style="vertical-align:top">
<table>
<tr><td><asp:Label ID="lbl_child" runat="server" Text="菜单名称" /></td><td><asp:TextBox ID="txt_menu_name" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_address" runat="server" Text="链接地址" /></td><td><asp:TextBox ID="txt_url" runat="server" Width="300" /></td></tr>
<tr><td><asp:Label ID="lbl_sort" runat="server" Text="排序号" /></td><td><asp:TextBox ID="txt_sort_id" runat="server" /></td></tr>
</table>
<asp:Button ID="btn_add" runat="server" Text="增加" OnClick="btn_add_Click" />
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
</td></tr></table>
</form>
<script><%= msg %></script>
</body>
</html>
