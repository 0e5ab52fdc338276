<%@ Page Language="C#" Inherits="selraria.aspx.sys.system_menu" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单管理</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnAdd" runat="server" Text="增加" OnClick="btnAdd_Click" />
<asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
<div id="Div1" runat="server">
<iewc:TreeView ID="tvMenu" runat="server" Target="system_menu_edit" />
</div>
</form>
<script><%= msg %></script>
</body>
</html>
