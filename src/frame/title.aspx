<%@ Page Language="C#" Inherits="selraria.frame.title" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>title</title></head>
<body>
<form id="Form1" runat="server">
<div><%= Session["title"] %>&nbsp;&nbsp;<asp:Label ID="Label1" runat="server" /><%= s_name %>&nbsp;<%= s_sex %>，您好！</div>
</form>
</body>
</html>
