<%@ Page Language="C#" Inherits="selraria.aspx.sys.Authorize_agent" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>授权代理</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="授权代理" />
<asp:Label ID="Label2" runat="server" Text="查询条件：" />
<asp:DropDownList ID="ddl_tj" runat="server">
<asp:ListItem Value="p.per_name">姓名</asp:ListItem><asp:ListItem Value="p.per_id">编号</asp:ListItem><asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_add" runat="server" Text="授权" OnClick="btn_add_Click" />
<asp:Button ID="btn_del" runat="server" Text="收回" OnClick="btn_del_Click" OnClientClick="return confirm('确定要收回吗?');" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="hd" type="hidden" runat="server" />
<asp:GridView ID="gv_groupuser" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerSettings-Visible="false"
  AllowSorting="true" OnSorting="gv_groupuser_Sorting" OnRowDataBound="gv_groupuser_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' onclick="chkSelected()" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="代理人编号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="代理人" SortExpression="per_name" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
<asp:BoundField DataField="authorized_name" HeaderText="授权人" SortExpression="authorized_name" />
<asp:BoundField DataField="s_date" HeaderText="开始日期" SortExpression="s_date" DataFormatString="{0:yyyy-MM-dd}" />
<asp:BoundField DataField="e_date" HeaderText="结束日期" SortExpression="e_date" DataFormatString="{0:yyyy-MM-dd}" />
</Columns>
</asp:GridView>
<uc:Pager ID="Pager1" runat="server" />
</form>
<script>if ('<%= url %>' != '') showModal('<%= url %>', function () { location.href = location.href; });</script>
</body>
</html>
