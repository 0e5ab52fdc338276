<%@ Page Language="C#" Inherits="selraria.aspx.sys.department" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>部门</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnAdd" runat="server" Text="增加" OnClick="btnAdd_Click" />
<asp:Button ID="btnModify" runat="server" Text="修改" OnClick="btnModify_Click" />
<asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
<div id="Div1" runat="server"><iewc:TreeView ID="tvDept" runat="server" Target="person" /></div>
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
