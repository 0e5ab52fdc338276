<%@ Page Language="C#" Inherits="selraria.aspx.select_mul_eq" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择设备</title></head>
<body>
<form id="Form1" runat="server">
<asp:TreeView ID="tvList" runat="server" ShowCheckBoxes="All" />
<asp:Button ID="btn_chk" runat="server" Text="确定" OnClick="btn_chk_Click" />
<asp:Button ID="btn_reset" runat="server" Text="清空" OnClick="btn_reset_Click" />
</form>
<script><%= msg %></script>
</body>
</html>
