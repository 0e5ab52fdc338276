<%@ Page Language="C#" Inherits="selraria.aspx.department" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择部门</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblDepartment" runat="server" Text="部门" /> <asp:Label ID="lblSelectDepartment" runat="server" />
<asp:Panel ID="Panel1" runat="server">
<div id="Div1" runat="server"><iewc:TreeView ID="tvDepartment" runat="server" Target="rightFrame" /></div>
</asp:Panel>
</form>
<script><%= msg %></script>
</body>
</html>
