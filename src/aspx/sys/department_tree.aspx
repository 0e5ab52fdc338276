<%@ Page Language="C#" Inherits="selraria.aspx.sys.department_tree" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择部门</title></head>
<body>
<form id="Form1" runat="server">
<div id="Div1" runat="server"><iewc:TreeView ID="tvDepart" runat="server" SelectedNodeIndex="" /></div>
<asp:Button ID="Button1" runat="server" Text="确定" OnClick="Button1_Click" />
<asp:Button ID="btn_cancel" runat="server" Text="取消" OnClick="btn_cancel_Click" />
</form>
<script><%= msg %></script>
</body>
</html>
