<%@ Page Language="C#" Inherits="selraria.aspx.patrol.eq_grid" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>设备信息</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="设备类别:" /><asp:Label ID="lblShowMsg" runat="server" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="eq_id">设备编号</asp:ListItem>
  <asp:ListItem Value="eq_name">设备名称</asp:ListItem>
  <asp:ListItem Value="card_id">卡号</asp:ListItem>
  <asp:ListItem Value="card_no">卡编号</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_export" runat="server" Text="导出" OnClick="btn_export_Click" />
<asp:Button ID="btn_imp" runat="server" Text="导入" OnClientClick="openModal('patrol/imp_eq.aspx'); return false;" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" SortExpression="eq_id" />
    <asp:BoundField DataField="eq_name" HeaderText="设备名称" SortExpression="eq_name" />
    <asp:BoundField DataField="eq_type" HeaderText="设备类别" SortExpression="eq_type" />
    <asp:BoundField DataField="card_id" HeaderText="卡号" SortExpression="card_id" />
    <asp:BoundField DataField="card_no" HeaderText="卡编号" SortExpression="card_no" />
    <asp:BoundField DataField="card_state" HeaderText="状态" SortExpression="card_state" />
    <asp:BoundField DataField="eq_desc" HeaderText="描述" SortExpression="eq_desc" />
  </Columns>
</asp:GridView>
<input id="hdSetValue" type="hidden" runat="server" />
<input id="hd_typeid" type="hidden" runat="server" />
<input id="hd_typename" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
