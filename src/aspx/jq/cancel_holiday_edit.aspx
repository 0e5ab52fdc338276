<%@ Page Language="C#" Inherits="selraria.aspx.jq.cancel_holiday_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>销假</title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<asp:Button ID="btn_close" runat="server" Text="关闭" CausesValidation="false" OnClientClick="window.top.close(); return false;" />
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="审批状态" /></td><td><asp:TextBox ID="tb_approve_state" runat="server" ReadOnly="true" /></td>
    <td><asp:Label ID="Label11" runat="server" Text="申请时间" /></td><td><input id="txt_apply_date" type="text" runat="server" readonly="readonly" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="申请人" /></td><td><input id="hd_perid" type="hidden" runat="server" /><asp:TextBox ID="tb_per_name" runat="server" ReadOnly="true" /></td>
    <td><asp:Label ID="Label6" runat="server" Text="假期类型" /></td><td><input id="hd_hdid" type="hidden" runat="server" /><asp:TextBox ID="tb_hd_name" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="开始时间" /></td><td><input id="txt_stime" type="text" runat="server" readonly="readonly" /></td>
    <td><asp:Label ID="Label7" runat="server" Text="结束时间" /></td><td><input id="txt_etime" type="text" runat="server" readonly="readonly" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="申请天数" /></td><td><asp:TextBox ID="tb_days" runat="server" ReadOnly="true" /></td>
    <td><asp:Label ID="Label5" runat="server" Text="事由" /></td><td><asp:TextBox ID="tb_reason" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label9" runat="server" Text="销假时间" /></td><td><input id="txt_cancel_date" type="text" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="txt_cancel_date" ErrorMessage="*" /></td>
    <td><asp:Label ID="Label10" runat="server" Text="实际天数" /></td><td><input id="tb_real_days" type="text" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator9" runat="server" ControlToValidate="tb_real_days" ErrorMessage="*" /></td></tr>
<tr><td><asp:Label ID="Label12" runat="server" Text="销假人" /></td><td><input id="hd_cancel_oper" type="hidden" runat="server" /><asp:TextBox ID="tb_cancel_oper" runat="server" ReadOnly="true" /></td>
    <td><asp:Label ID="Label13" runat="server" Text="操作时间" /></td><td><asp:TextBox ID="tb_oper_date" runat="server" ReadOnly="true" /></td></tr>
</table>
</form>
</body>
</html>
