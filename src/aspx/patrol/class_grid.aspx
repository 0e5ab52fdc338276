<%@ Page Language="C#" Inherits="selraria.aspx.patrol.class_grid" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>班次管理</title></head>
<body>
<form id="form1" runat="server">
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="class_name">班次名称</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="序号" SortExpression="id" />
    <asp:BoundField DataField="class_name" HeaderText="班次名称" SortExpression="class_name" />
    <asp:BoundField DataField="on_type" HeaderText="上班" SortExpression="on_type" />
    <asp:BoundField DataField="on_time" HeaderText="上班时间" SortExpression="on_time" />
    <asp:BoundField DataField="off_type" HeaderText="下班" SortExpression="off_type" />
    <asp:BoundField DataField="off_time" HeaderText="下班时间" SortExpression="off_time" />
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
