<%@ Page Language="C#" Inherits="selraria.aspx.sys.roleusers" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色成员</title>
<script>
// Keeps the values of the checked boxes of one grid in a hidden field, comma separated.
function keepChecked(gridId, hiddenId) {
    var ids = [], boxes = document.querySelectorAll('#' + gridId + ' input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
    document.getElementById(hiddenId).value = ids.join(',');
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="角色：" /><asp:Label ID="lblGroupName" runat="server" />
<div>
<asp:DropDownList ID="dropListChosen" runat="server">
<asp:ListItem Value="p.per_id">工号</asp:ListItem><asp:ListItem Value="p.per_name">姓名</asp:ListItem><asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="txtChosen" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnDelete" runat="server" Text="移出角色" OnClick="btnDelete_Click" />
</div>
<asp:GridView ID="gv_groupuser" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSorting="gv_groupuser_Sorting" PagerSettings-Visible="false">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' onclick="keepChecked('gv_groupuser','hdnRecentKey')" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
<asp:BoundField DataField="duty" HeaderText="职务" SortExpression="duty" />
</Columns>
</asp:GridView>
<uc:Pager ID="Pager1" runat="server" />
<input id="hdnRecentKey" type="hidden" runat="server" />
<hr />
<div>
<asp:DropDownList ID="dropListChoosing" runat="server">
<asp:ListItem Value="p.per_id">工号</asp:ListItem><asp:ListItem Value="p.per_name">姓名</asp:ListItem><asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="txtChoosing" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
<asp:Button ID="btnAdd" runat="server" Text="加入角色" OnClick="btnAdd_Click" />
</div>
<asp:GridView ID="gv_otheruser" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSorting="gv_otheruser_Sorting" PagerSettings-Visible="false">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' onclick="keepChecked('gv_otheruser','tbhSelectID')" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
<asp:BoundField DataField="duty" HeaderText="职务" SortExpression="duty" />
</Columns>
</asp:GridView>
<uc:Pager ID="Pager2" runat="server" />
<input id="hdnOtherKey" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
</body>
</html>
