<%@ Page Language="C#" Inherits="selraria.aspx.jq.holiday_apply_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>请假单</title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<asp:Button ID="btn_submit" runat="server" Text="提交" OnClick="btn_submit_Click" CausesValidation="false" />
<asp:Button ID="btn_back" runat="server" Text="驳回" OnClick="btn_back_Click" CausesValidation="false" />
<asp:Button ID="btn_close" runat="server" Text="关闭" OnClientClick="window.top.close(); return false;" CausesValidation="false" />
<table id="mytable" runat="server">
<tr><td><asp:Label ID="Label1" runat="server" Text="审批状态" /></td><td><asp:DropDownList ID="ddl_approve_state" runat="server" /></td>
    <td><asp:Label ID="Label11" runat="server" Text="申请时间" /></td><td><input id="txt_apply_date" type="text" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="txt_apply_date" ErrorMessage="*" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="申请人" /></td><td><input id="hd_perid" type="hidden" runat="server" /><asp:TextBox ID="tb_per_name" runat="server" />
    <asp:Button ID="btnSelect" runat="server" Text="选择" CausesValidation="false" OnClientClick="selPer('hd_perid','tb_per_name'); return false;" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tb_per_name" ErrorMessage="*" /></td>
    <td><asp:Label ID="Label6" runat="server" Text="假期类型" /></td><td><asp:DropDownList ID="ddl_hd" runat="server" />
    <asp:Button ID="Button2" runat="server" Text="选择" Visible="false" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddl_hd" ErrorMessage="*" /></td></tr>
<tr id="tr_qj" runat="server"><td><asp:Label ID="lb_stime" runat="server" Text="开始时间" /></td><td><input id="txt_stime" type="text" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txt_stime" ErrorMessage="*" /></td>
    <td><asp:Label ID="lb_etime" runat="server" Text="结束时间" /></td><td><input id="txt_etime" type="text" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txt_etime" ErrorMessage="*" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="申请天数" /></td><td><input id="tb_apply_days" type="text" runat="server" /></td>
    <td><asp:Label ID="lb_days" runat="server" Text="批准天数" /></td><td><input id="tb_approve_days" type="text" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label5" runat="server" Text="事由" /></td><td colspan="3"><asp:TextBox ID="tb_reason" runat="server" TextMode="MultiLine" Columns="60" /></td></tr>
<tr><td><asp:Label ID="Label9" runat="server" Text="填写人" /></td><td><input id="hd_creater" type="hidden" runat="server" /><asp:TextBox ID="tb_creater" runat="server" ReadOnly="true" /></td>
    <td><asp:Label ID="Label10" runat="server" Text="填写时间" /></td><td><asp:TextBox ID="tb_create_date" runat="server" ReadOnly="true" /></td></tr>
<tr id="tr_note" runat="server"><td><asp:Label ID="Label12" runat="server" Text="审批意见" /></td><td colspan="3"><asp:TextBox ID="tb_note" runat="server" TextMode="MultiLine" Columns="60" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="下一审批人" /></td><td colspan="3"><input id="hd_next_approve_id" type="hidden" runat="server" /><asp:TextBox ID="tb_next_approve_man" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="选择" CausesValidation="false" OnClientClick="selPer('hd_next_approve_id','tb_next_approve_man'); return false;" />
    <asp:Button ID="Button3" runat="server" Text="清除" CausesValidation="false" OnClientClick="document.getElementById('hd_next_approve_id').value='';document.getElementById('tb_next_approve_man').value=''; return false;" /></td></tr>
</table>
<asp:Label ID="Label7" runat="server" Text="审批记录" />
<div id="Div1" runat="server">
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
  OnRowDataBound="gdv_RowDataBound" OnPageIndexChanging="gdv_PageIndexChanging">
  <Columns>
    <asp:BoundField HeaderText="序号" />
    <asp:BoundField DataField="approve_man" HeaderText="审批人" />
    <asp:BoundField DataField="actions" HeaderText="操作" />
    <asp:BoundField DataField="approve_date" HeaderText="时间" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
    <asp:BoundField DataField="note" HeaderText="意见" />
  </Columns>
</asp:GridView>
</div>
</form>
<script>
function selPer(id, name) {
    showModal('../frm_dept_sel_per.aspx', function (ret) {
        if (ret) { document.getElementById(id).value = ret.ID; document.getElementById(name).value = ret.Name; }
    });
}
</script>
</body>
</html>
