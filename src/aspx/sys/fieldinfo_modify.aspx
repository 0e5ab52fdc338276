<%@ Page Language="C#" Inherits="selraria.aspx.sys.fieldinfo_modify" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>基础数据</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label5" runat="server" Text="基础数据" />
<table>
<tr><td><asp:Label ID="Label2" runat="server" Text="类型" /></td><td><asp:TextBox ID="tb_info_type" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="名称" /></td><td><asp:TextBox ID="tb_info_name" runat="server" /></td></tr>
<tr><td><asp:Label ID="lbl_info_code" runat="server" Text="代码" /></td><td><asp:TextBox ID="tb_info_code" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="说明" /></td><td><asp:TextBox ID="tb_info_desc" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="排序" /></td><td><asp:TextBox ID="tb_sort_id" runat="server" /></td></tr>
</table>
<asp:Label ID="Label6" runat="server" />
<asp:Button ID="bnt_Save" runat="server" Text="保存" OnClick="bnt_Save_Click" />
<asp:Button ID="bnt_return" runat="server" Text="返回" OnClientClick="window.top.close();return false;" />
<asp:Button ID="bnt_Col" runat="server" Text="关闭" Visible="false" />
</form>
</body>
</html>
