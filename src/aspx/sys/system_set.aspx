<%@ Page Language="C#" Inherits="selraria.aspx.sys.system_set" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>系统设置</title></head>
<body>
<form id="form1" runat="server">
<asp:LinkButton ID="lk_info" runat="server" Text="系统说明" CausesValidation="false" OnClick="lk_info_Click" />
<table id="table_info" runat="server">
<tr><td><textarea id="content" runat="server" rows="6" cols="60"></textarea><input id="content2" type="hidden" runat="server" /></td></tr>
<tr><td><asp:Button ID="Button1" runat="server" Text="保存" CausesValidation="false" OnClick="Button1_Click" /></td></tr>
</table>
<asp:LinkButton ID="lk_reg" runat="server" Text="软件注册" CausesValidation="false" OnClick="lk_reg_Click" />
<table id="table_reg" runat="server">
<tr><td colspan="2"><asp:Label ID="Label4" runat="server" Text="注册号为空时为试用版" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="单位名称" /></td><td><asp:TextBox ID="tb_custom" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_custom" ErrorMessage="请输入单位名称!" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="机器码" /></td><td><asp:TextBox ID="tb_jq" runat="server" ReadOnly="true" />
<asp:Button ID="btn_jq" runat="server" Text="获取机器码" CausesValidation="false" OnClick="btn_jq_Click" /><asp:Label ID="Label5" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="注册号" /></td><td><asp:TextBox ID="tb_sn" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tb_sn" ErrorMessage="请输入注册号!" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_register" runat="server" Text="注册" OnClick="btn_register_Click" /></td></tr>
</table>
</form>
</body>
</html>
