<%@ Page Language="C#" Inherits="selraria.aspx.patrol.route_eq_list" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>路线设备</title></head>
<body>
<form id="Form1" runat="server">
路线:<asp:Label ID="lblShowMsg" runat="server" />
<asp:DropDownList ID="ddl_tj" runat="server">
  <asp:ListItem Value="r.eq_id">设备编号</asp:ListItem>
  <asp:ListItem Value="e.eq_name">设备名称</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_export" runat="server" Text="导出" OnClick="btn_export_Click" />
<input type="button" value="增加设备" onclick="addEq('../select_mul_eq.aspx')" />
<asp:Button ID="btn_imp" runat="server" Text="加入" OnClick="btn_imp_Click" style="display:none" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound" OnRowCreated="gdv_RowCreated" OnRowCommand="gdv_RowCommand">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="序号" SortExpression="sort_id" />
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" SortExpression="eq_id" />
    <asp:BoundField DataField="eq_name" HeaderText="设备名称" SortExpression="eq_name" />
    <asp:BoundField DataField="eq_type" HeaderText="设备类别" SortExpression="eq_type" />
    <asp:TemplateField HeaderText="顺序"><ItemTemplate>
      <asp:LinkButton ID="lbtn_up" runat="server" CommandName="up" Text="上移" />
      <asp:LinkButton ID="lbtn_down" runat="server" CommandName="down" Text="下移" />
    </ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<input id="hdSetValue" type="hidden" runat="server" />
<input id="hd_routeid" type="hidden" runat="server" />
<input id="hd_routename" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="sel_eqid" type="hidden" runat="server" />
<input id="sel_eqname" type="hidden" runat="server" />
</form>
<script>
// the picker's choice (ret.ID: equipment numbers) goes into sel_eqid and btn_imp adds it to the route
function addEq(url) {
    showModal(url, function (ret) {
        if (ret && ret.ID) {
            document.getElementById('sel_eqid').value = ret.ID;
            document.getElementById('sel_eqname').value = ret.Name;
            document.getElementById('btn_imp').click();
        }
    });
}
</script>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') addEq('<%= url %>');</script>
</body>
</html>
