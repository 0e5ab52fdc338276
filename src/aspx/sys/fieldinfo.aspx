<%@ Page Language="C#" Inherits="selraria.aspx.sys.fieldinfo" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>基础数据</title></head>
<body>
<form id="Form2" runat="server">
类型：<asp:Label ID="lblShowMsg" runat="server" />
<asp:DropDownList ID="ddl_tj" runat="server">
<asp:ListItem Value="info_name">名称</asp:ListItem><asp:ListItem Value="info_code">代码</asp:ListItem><asp:ListItem Value="info_desc">说明</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_modify" runat="server" Text="保存修改" OnClick="btn_modify_Click" />
<asp:Button ID="btn_export" runat="server" Text="导出" Visible="false" />
<asp:Label ID="Label1" runat="server" Visible="false" /><asp:DropDownList ID="DDLDEPT" runat="server" Visible="false" />
<asp:Label ID="Label2" runat="server" Visible="false" /><asp:DropDownList ID="DDLSEX" runat="server" Visible="false" />
<input id="hd" type="hidden" runat="server" />
<input id="hd1" type="hidden" runat="server" />
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerSettings-Visible="false"
  AllowSorting="true" OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
<Columns>
<asp:TemplateField HeaderText="序号" />
<asp:TemplateField HeaderText="名称" SortExpression="info_name"><ItemTemplate><asp:HiddenField ID="id" runat="server" Value='<%# DataBinder.Eval(Container.DataItem, "id") %>' /><asp:TextBox ID="tb_info_name" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "info_name") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="代码" SortExpression="info_code"><ItemTemplate><asp:TextBox ID="tb_info_code" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "info_code") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="说明" SortExpression="info_desc"><ItemTemplate><asp:TextBox ID="tb_info_desc" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "info_desc") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="排序" SortExpression="sort_id"><ItemTemplate><asp:TextBox ID="tb_sort_id" runat="server" Width="50" Text='<%# DataBinder.Eval(Container.DataItem, "sort_id") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<uc:Pager ID="Pager1" runat="server" />
</form>
<script><%= msg %></script>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
