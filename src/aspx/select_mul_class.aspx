<%@ Page Language="C#" Inherits="selraria.aspx.select_mul_class" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择班次</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btn_chk" runat="server" Text="确定" OnClick="btn_chk_Click" />
<asp:Button ID="btn_reset" runat="server" Text="清除" OnClick="btn_reset_Click" />
<asp:TreeView ID="tvDept" runat="server" ShowCheckBoxes="All" />
</form>
<script><%= msg %></script>
</body>
</html>
