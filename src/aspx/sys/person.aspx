<%@ Page Language="C#" Inherits="selraria.aspx.sys.person" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>人员</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lblShowMsg" runat="server" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="per_id">工号</asp:ListItem>
  <asp:ListItem Value="per_name">姓名</asp:ListItem>
  <asp:ListItem Value="duty">职务</asp:ListItem>
  <asp:ListItem Value="dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_export" runat="server" Text="导出" OnClick="btn_export_Click" />
<asp:Button ID="btn_imp" runat="server" Text="导入" OnClientClick="openModal('sys/imp_person_grid.aspx'); return false;" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
    <asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
    <asp:BoundField DataField="duty" HeaderText="职务" SortExpression="duty" />
    <asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
  </Columns>
</asp:GridView>
<input id="hdSetValue" type="hidden" runat="server" />
<input id="hd_deptid" type="hidden" runat="server" />
<input id="hd_deptname" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
