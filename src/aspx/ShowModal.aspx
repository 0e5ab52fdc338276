<%@ Page Language="C#" Inherits="selraria.aspx.ShowModal" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= title %></title></head>
<body style="margin:0;overflow:hidden">
<iframe name="modal_page" src="<%= HttpUtility.HtmlAttributeEncode(url) %>" style="width:100%;height:100vh;border:0"></iframe>
</body>
</html>
