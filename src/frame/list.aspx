<%@ Page Language="C#" Inherits="selraria.frame.list" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>menu</title></head>
<body>
<form id="Form1" runat="server">
<div><%= s_name %>&nbsp;<%= s_sex %></div>
<%= strHtml %>
</form>
<script><%= msg %></script>
</body>
</html>
