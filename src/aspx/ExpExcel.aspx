<%@ Page Language="C#" Inherits="selraria.aspx.ExpExcel" EnableViewState="false" %>
<html>
<head><meta charset="utf-8" /><title>导出</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lblTit" runat="server" /> <asp:Label ID="lb_title" runat="server" />
<asp:DataGrid ID="dg" runat="server" Visible="false" />
</form>
</body>
</html>
