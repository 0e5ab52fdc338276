<%@ Page Language="C#" Inherits="selraria.aspx.patrol.eq_type_list" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>设备类别</title></head>
<body>
<table style="width:100%;height:95vh"><tr>
<td style="width:240px;vertical-align:top">
<form id="Form1" runat="server">
<asp:Button ID="btnAdd" runat="server" Text="增加" OnClick="btnAdd_Click" />
<asp:Button ID="btnModify" runat="server" Text="修改" OnClick="btnModify_Click" />
<asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
<div id="Div1" runat="server"><iewc:TreeView ID="tvDept" runat="server" Target="person" SelectedNodeIndex="" /></div>
</form>
</td>
<td><iframe name="person" src="eq_grid.aspx" style="width:100%;height:100%;border:0"></iframe></td>
</tr></table>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
