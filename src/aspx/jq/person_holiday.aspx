<%@ Page Language="C#" Inherits="selraria.aspx.jq.person_holiday" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>员工假期</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lb_dept" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" />
<asp:Button ID="btn_dept" runat="server" Text="选择" OnClientClick="selDept(); return false;" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="p.per_name">姓名</asp:ListItem>
  <asp:ListItem Value="h.per_id">工号</asp:ListItem>
  <asp:ListItem Value="h.nian">年度</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="bntQuery" runat="server" Text="查询" OnClick="bntQuery_Click" />
<asp:Button ID="btn_exp_all" runat="server" Text="导出" OnClick="btn_exp_all_Click" />
<asp:Button ID="btn_imp" runat="server" Text="导入" OnClick="btn_imp_Click" />
<asp:Button ID="btn_modify" runat="server" Text="保存修改" OnClick="btn_modify_Click" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /><asp:HiddenField ID="hdid" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="工号" HeaderText="工号" SortExpression="工号" />
    <asp:BoundField DataField="姓名" HeaderText="姓名" SortExpression="姓名" />
    <asp:BoundField DataField="部门" HeaderText="部门" SortExpression="部门" />
    <asp:TemplateField HeaderText="年度" SortExpression="年度"><ItemTemplate><asp:TextBox ID="tb_year" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "年度") %>' Columns="4" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="假期类型" SortExpression="假期类型"><ItemTemplate><asp:DropDownList ID="ddl_hd" runat="server" /><asp:HiddenField ID="hd_hd" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "hd_id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="总天数" SortExpression="总天数"><ItemTemplate><asp:TextBox ID="tb_days" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "总天数") %>' Columns="4" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="总次数" SortExpression="总次数"><ItemTemplate><asp:TextBox ID="tb_times" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "总次数") %>' Columns="3" /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="已用天数" HeaderText="已用天数" SortExpression="已用天数" />
    <asp:BoundField DataField="已用次数" HeaderText="已用次数" SortExpression="已用次数" />
    <asp:BoundField DataField="剩余天数" HeaderText="剩余天数" SortExpression="剩余天数" />
    <asp:BoundField DataField="剩余次数" HeaderText="剩余次数" SortExpression="剩余次数" />
    <asp:TemplateField HeaderText="起始日" SortExpression="起始日"><ItemTemplate><asp:TextBox ID="tb_sdate" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "起始日", "{0:yyyy-MM-dd}") %>' Columns="10" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="截止日" SortExpression="截止日"><ItemTemplate><asp:TextBox ID="tb_edate" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "截止日", "{0:yyyy-MM-dd}") %>' Columns="10" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="备注"><ItemTemplate><asp:TextBox ID="tb_memo" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "备注") %>' Columns="10" /></ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="tb_type" type="hidden" runat="server" />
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
