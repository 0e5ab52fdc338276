<%@ Page Language="C#" Inherits="selraria.frame.content" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>content</title></head>
<body>
<form id="form1" runat="server">
<asp:Image ID="Image1" runat="server" Visible="false" />
<p><%= Session["title"] %></p>
</form>
</body>
</html>
