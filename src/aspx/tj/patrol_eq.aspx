<%@ Page Language="C#" Inherits="selraria.aspx.tj.patrol_eq" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>设备巡检</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="设备巡检" /><br />
<asp:Label ID="Label3" runat="server" Text="日期" /><input id="txtsdate" type="text" runat="server" size="10" />
<asp:Label ID="Label2" runat="server" Text="至" /><input id="txtedate" type="text" runat="server" size="10" />
<asp:DropDownList ID="ddl_class" runat="server" />
<asp:DropDownList ID="ddl_route" runat="server" />
<asp:Label ID="lb_dept" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" ReadOnly="true" />
<asp:Button ID="btn_dept" runat="server" Text="..." OnClientClick="pickDept(); return false;" />
<input id="hd_dept_id" type="hidden" runat="server" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="m.eq_id">设备编号</asp:ListItem>
  <asp:ListItem Value="e.eq_name">设备名称</asp:ListItem>
  <asp:ListItem Value="r.per_id">巡检人</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_exp_all" runat="server" Text="导出" OnClick="btn_exp_all_Click" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField HeaderText="序号" SortExpression="id" />
    <asp:BoundField DataField="pername" HeaderText="巡检人" SortExpression="pername" />
    <asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
    <asp:BoundField DataField="class_name" HeaderText="班次" SortExpression="class_name" />
    <asp:BoundField DataField="route_name" HeaderText="路线" SortExpression="route_name" />
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" SortExpression="eq_id" />
    <asp:BoundField DataField="eq_name" HeaderText="设备名称" SortExpression="eq_name" />
    <asp:BoundField DataField="patrol_date" HeaderText="日期" SortExpression="patrol_date" DataFormatString="{0:yyyy-MM-dd}" />
    <asp:BoundField DataField="patrol_time" HeaderText="巡检时间" SortExpression="patrol_time" DataFormatString="{0:HH:mm:ss}" />
    <asp:BoundField DataField="unusual" HeaderText="状态" SortExpression="unusual" />
    <asp:HyperLinkField HeaderText="记录" Text="记录" Target="detail" DataNavigateUrlFields="per_id,patrol_date,eq_id"
      DataNavigateUrlFormatString="patrol_record.aspx?perid={0}&amp;date1={1:yyyy-MM-dd}&amp;eqid={2}" />
    <asp:BoundField DataField="pic" HeaderText="图片" />
    <asp:BoundField DataField="memo1" HeaderText="说明" />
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
// a picture the handheld uploaded (syrolin/Service1.asmx uploadfile writes it to /upfile/), a note
function clk1(pic) { if (pic != '') window.open('../../upfile/' + pic); }
function clk2(memo) { if (memo != '') alert(memo); }
</script>
<script><%= msg %></script>
</body>
</html>
