<%@ Page Language="C#" Inherits="selraria.aspx.jq.cancel_holiday" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>销假</title></head>
<body>
<form id="form1" runat="server">
<asp:DropDownList ID="ddl_hd" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_hd_SelectedIndexChanged" />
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
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound" OnRowEditing="gdv_RowEditing"
  OnRowCancelingEdit="gdv_RowCancelingEdit" OnRowUpdating="gdv_RowUpdating">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:BoundField HeaderText="序号" ReadOnly="true" />
    <asp:TemplateField HeaderText="工号" SortExpression="per_id"><ItemTemplate><asp:Label ID="lb_per_id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" ReadOnly="true" />
    <asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" ReadOnly="true" />
    <asp:TemplateField HeaderText="假期类型" SortExpression="hdname"><ItemTemplate><asp:Label ID="lb_hdname" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "hdname") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="apply_date" HeaderText="申请日期" SortExpression="apply_date" ReadOnly="true" DataFormatString="{0:yyyy-MM-dd}" />
    <asp:BoundField DataField="s_date" HeaderText="开始时间" SortExpression="s_date" ReadOnly="true" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:BoundField DataField="e_date" HeaderText="结束时间" SortExpression="e_date" ReadOnly="true" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateField HeaderText="天数" SortExpression="apply_days"><ItemTemplate><asp:Label ID="lb_apply_days" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "apply_days") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="cancel_date" HeaderText="销假时间" SortExpression="cancel_date" />
    <asp:BoundField DataField="real_days" HeaderText="实际天数" SortExpression="real_days" />
    <asp:BoundField DataField="reason" HeaderText="事由" ReadOnly="true" />
    <asp:CommandField ShowEditButton="true" EditText="销假" UpdateText="确定" CancelText="取消" />
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
<input id="hd_dept_id" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
