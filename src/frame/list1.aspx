<%@ Page Language="C#" Inherits="selraria.frame.list1" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>menu</title></head>
<body>
<form id="form1" runat="server">
<div><%= s_name %>&nbsp;<%= s_sex %></div>
<iewc:TreeView ID="tvmenu" runat="server" Target="main" />
</form>
</body>
</html>
