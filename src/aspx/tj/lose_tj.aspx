<%@ Page Language="C#" Inherits="selraria.aspx.tj.lose_tj" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>漏检统计</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="漏检统计" /><br />
<asp:Label ID="Label3" runat="server" Text="日期" /><input id="txtsdate" type="text" runat="server" size="10" />
<asp:Label ID="Label2" runat="server" Text="至" /><input id="txtedate" type="text" runat="server" size="10" />
<asp:DropDownList ID="ddl_class" runat="server" />
<asp:DropDownList ID="ddl_route" runat="server" />
<asp:Label ID="lb_dept" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" ReadOnly="true" />
<asp:Button ID="btn_dept" runat="server" Text="..." OnClientClick="pickDept(); return false;" />
<input id="hd_dept_id" type="hidden" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_exp_all" runat="server" Text="导出" OnClick="btn_exp_all_Click" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:BoundField DataField="patrol_date" HeaderText="日期" SortExpression="patrol_date" DataFormatString="{0:yyyy-MM-dd}" />
    <asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
    <asp:BoundField DataField="class_name" HeaderText="班次" SortExpression="class_name" />
    <asp:BoundField DataField="route_name" HeaderText="路线" SortExpression="route_name" />
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" SortExpression="eq_id" />
    <asp:BoundField DataField="eqname" HeaderText="设备名称" SortExpression="eqname" />
    <asp:BoundField DataField="times" HeaderText="应巡次数" SortExpression="times" />
    <asp:BoundField DataField="times_sj" HeaderText="实巡次数" SortExpression="times_sj" />
    <asp:BoundField DataField="times_lj" HeaderText="漏检次数" SortExpression="times_lj" />
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
</form>
<script>
// one department from the picker (select_mul_department: ret.ID, ret.Name); an empty choice clears it
function pickDept() {
    showModal('../select_mul_department.aspx', function (ret) {
        if (ret) { document.getElementById('hd_dept_id').value = ret.ID; document.getElementById('tb_dept').value = ret.Name; }
    });
}
</script>
<script><%= msg %></script>
</body>
</html>
