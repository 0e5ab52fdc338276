<%@ Page Language="C#" Inherits="selraria.aspx.tj.holiday_mx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>假期明细</title></head>
<body>
<form id="form1" runat="server">
年度<asp:DropDownList ID="ddl_year" runat="server" />
<asp:Label ID="lb_dept" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" />
<asp:Button ID="btn_dept" runat="server" Text="选择" OnClientClick="selDept(); return false;" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="h.per_id">工号</asp:ListItem>
  <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_tj" runat="server" Text="统计" OnClick="btn_tj_Click" />
<asp:Button ID="btn_exp_all" runat="server" Text="导出" OnClick="btn_exp_all_Click" />
<asp:Button ID="btn_out" runat="server" Text="导出" Visible="false" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:BoundField HeaderText="序号" />
    <asp:BoundField DataField="工号" HeaderText="工号" SortExpression="工号" />
    <asp:BoundField DataField="姓名" HeaderText="姓名" SortExpression="姓名" />
    <asp:BoundField DataField="部门" HeaderText="部门" SortExpression="部门" />
    <asp:BoundField DataField="假期类型" HeaderText="假期类型" SortExpression="假期类型" />
    <asp:BoundField DataField="年度" HeaderText="年度" SortExpression="年度" />
    <asp:BoundField DataField="总天数" HeaderText="总天数" SortExpression="总天数" />
    <asp:BoundField DataField="总次数" HeaderText="总次数" SortExpression="总次数" />
    <asp:BoundField DataField="已用天数" HeaderText="已用天数" SortExpression="已用天数" />
    <asp:BoundField DataField="已用次数" HeaderText="已用次数" SortExpression="已用次数" />
    <asp:BoundField DataField="剩余天数" HeaderText="剩余天数" SortExpression="剩余天数" />
    <asp:BoundField DataField="剩余次数" HeaderText="剩余次数" SortExpression="剩余次数" />
    <asp:BoundField DataField="备注" HeaderText="备注" />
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
</body>
</html>
