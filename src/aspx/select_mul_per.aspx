<%@ Page Language="C#" Inherits="selraria.aspx.select_mul_per" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择人员</title>
<script>
// Hands the checked people to the opener: ID and Name comma separated.
function Win_OK() {
    var ids = [], names = [], boxes = document.querySelectorAll('#gv input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) { ids.push(boxes[i].value); names.push(boxes[i].title); }
    document.getElementById('tbhSelectID').value = ids.join(',');
    document.getElementById('tbhSelectName').value = names.join(',');
    var ret = new Object(); ret.ID = ids.join(','); ret.Name = names.join(',');
    window.returnValue = ret;
    window.top.close();
}
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lb" runat="server" Text="条件" />
<asp:DropDownList ID="ddl_tj" runat="server">
<asp:ListItem Value="p.per_name">姓名</asp:ListItem><asp:ListItem Value="p.per_id">工号</asp:ListItem><asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="tb_value" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_ok" runat="server" Text="确定" OnClientClick="Win_OK();return false;" />
<asp:Button ID="btn_close" runat="server" Text="取消" OnClick="btn_close_Click" />
<div id="Div1" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSorting="gv_Sorting" PagerSettings-Visible="false">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="duty" HeaderText="职务" SortExpression="duty" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
</Columns>
</asp:GridView>
</div>
<uc:Pager ID="Pager1" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="tbhSelectName" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
</body>
</html>
