<%@ Page Language="C#" Inherits="selraria.aspx.jq.holiday_apply" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>请假申请</title></head>
<body>
<form id="form1" runat="server">
<input id="txtsdate" type="text" runat="server" size="10" /><asp:Label ID="Label3" runat="server" Text="至" /><input id="txtedate" type="text" runat="server" size="10" />
<asp:Label ID="lb_dept" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" />
<asp:Button ID="btn_dept" runat="server" Text="选择" OnClientClick="selDept(); return false;" />
<asp:DropDownList ID="ddl_hd" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_hd_SelectedIndexChanged" />
<asp:DropDownList ID="ddl_approve_state" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_approve_state_SelectedIndexChanged" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
  <asp:ListItem Value="h.per_id">工号</asp:ListItem>
  <asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_out" runat="server" Text="导出" Visible="false" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:BoundField HeaderText="序号" />
    <asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
    <asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
    <asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
    <asp:BoundField DataField="hdname" HeaderText="假期类型" SortExpression="hdname" />
    <asp:BoundField DataField="apply_date" HeaderText="申请日期" SortExpression="apply_date" DataFormatString="{0:yyyy-MM-dd}" />
    <asp:BoundField DataField="s_date" HeaderText="开始时间" SortExpression="s_date" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:BoundField DataField="e_date" HeaderText="结束时间" SortExpression="e_date" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:BoundField DataField="apply_days" HeaderText="申请天数" SortExpression="apply_days" />
    <asp:BoundField DataField="approve_days" HeaderText="批准天数" SortExpression="approve_days" />
    <asp:BoundField DataField="reason" HeaderText="事由" />
    <asp:BoundField DataField="approve_state_name" HeaderText="状态" SortExpression="approve_state" />
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
<input id="hd_dept_id" type="hidden" runat="server" />
</form>
<script>
function selDept() {
    showModal('../sys/department_tree.aspx', function (ret) {
        if (ret) { document.getElementById('hd_dept_id').value = ret.ID; document.getElementById('tb_dept').value = ret.Name; }
    }, '400px', '460px');
}
<%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
