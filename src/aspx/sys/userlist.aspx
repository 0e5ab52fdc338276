<%@ Page Language="C#" Inherits="selraria.aspx.sys.userlist" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>人员</title></head>
<body>
<form id="Form1" runat="server">
<asp:DropDownList ID="ddl_tj" runat="server">
<asp:ListItem Value="per_name">姓名</asp:ListItem><asp:ListItem Value="per_id">编号</asp:ListItem><asp:ListItem Value="dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" Width="100" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click1" />
<input id="hdnItemIndex" type="hidden" runat="server" />
<div id="Div1" runat="server">
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerSettings-Visible="false"
  AllowSorting="true" OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound">
<Columns>
<asp:BoundField DataField="per_id" HeaderText="编号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
</Columns>
</asp:GridView>
</div>
<uc:Pager ID="Pager1" runat="server" />
</form>
</body>
</html>
