<%@ Page Language="C#" Inherits="selraria.aspx.patrol.route_list" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检路线</title><script src="../../js/common.js"></script></head>
<body>
<table style="width:100%;height:95vh"><tr>
<td style="width:240px;vertical-align:top">
<form id="Form1" runat="server"><iewc:TreeView ID="tvMenu" runat="server" Target="route" SelectedNodeIndex="" /></form>
</td>
<td><iframe name="route" src="route_eq_list.aspx" style="width:100%;height:100%;border:0"></iframe></td>
</tr></table>
</body>
</html>
