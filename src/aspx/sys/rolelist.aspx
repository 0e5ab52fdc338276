<%@ Page Language="C#" Inherits="selraria.aspx.sys.rolelist" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色列表</title></head>
<body>
<form id="Form1" runat="server">
<iewc:TreeView ID="tvMenu" runat="server" />
</form>
</body>
</html>
