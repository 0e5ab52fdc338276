<%@ Page Language="C#" Inherits="selraria.aspx.sys.nxj" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>年休假设置</title></head>
<body>
<form id="Form2" runat="server">
<asp:Button ID="btn_modify" runat="server" Text="保存修改" OnClick="btn_modify_Click" />
<uc:Pager ID="Pager1" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnRowDataBound="gdv_RowDataBound" OnSorting="gdv_Sorting">
  <PagerSettings Visible="false" />
  <Columns>
    <asp:BoundField HeaderText="序号" />
    <asp:TemplateField HeaderText="工龄从(年)" SortExpression="min1"><ItemTemplate><asp:HiddenField ID="id" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /><asp:TextBox ID="tb_min1" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "min1") %>' Columns="5" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="工龄至(年)" SortExpression="max1"><ItemTemplate><asp:TextBox ID="tb_max1" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "max1") %>' Columns="5" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="年休假天数" SortExpression="jq_days"><ItemTemplate><asp:TextBox ID="tb_jq_days" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "jq_days") %>' Columns="5" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField HeaderText="备注"><ItemTemplate><asp:TextBox ID="tb_memo" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "memo") %>' /></ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<input id="hd" type="hidden" runat="server" />
<input id="hd1" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
