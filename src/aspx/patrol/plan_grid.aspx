<%@ Page Language="C#" Inherits="selraria.aspx.patrol.plan_grid" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检计划</title></head>
<body>
<form id="Form1" runat="server">
部门:<asp:Label ID="lblShowMsg" runat="server" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="deptname" HeaderText="部门" />
    <asp:BoundField DataField="class_name" HeaderText="班次" />
    <asp:BoundField DataField="route_name" HeaderText="巡检路线" />
    <asp:BoundField DataField="times" HeaderText="巡检次数" />
  </Columns>
</asp:GridView>
<input id="hdSetValue" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
