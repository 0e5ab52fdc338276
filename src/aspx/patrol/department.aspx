<%@ Page Language="C#" Inherits="selraria.aspx.patrol.department" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>部门</title></head>
<body>
<form id="Form1" runat="server">
<div id="Div1" runat="server"><iewc:TreeView ID="tvDept" runat="server" Target="plan" SelectedNodeIndex="" /></div>
</form>
</body>
</html>
