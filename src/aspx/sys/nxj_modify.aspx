<%@ Page Language="C#" Inherits="selraria.aspx.sys.nxj_modify" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>年休假设置</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>工龄从(年)</td><td><asp:TextBox ID="tb_min1" runat="server" /></td></tr>
<tr><td>工龄至(年)</td><td><asp:TextBox ID="tb_max1" runat="server" /></td></tr>
<tr><td>年休假天数</td><td><asp:TextBox ID="tb_jq_days" runat="server" /></td></tr>
<tr><td>备注</td><td><asp:TextBox ID="tb_memo" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<input type="button" value="关闭" onclick="window.top.close();" />
</form>
</body>
</html>
