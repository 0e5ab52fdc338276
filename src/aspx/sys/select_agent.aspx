<%@ Page Language="C#" Inherits="selraria.aspx.sys.select_agent" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>选择代理人</title>
<script>
function Win_OK() {
    var ids = [], names = [];
    var boxes = document.querySelectorAll('#gv_otheruser input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++)
        if (boxes[i].checked) { ids.push(boxes[i].value); names.push(boxes[i].title); }
    if (ids.length == 0) { alert('请选择代理人!'); return false; }
    window.returnValue = { ID: ids.join(','), Name: names.join(',') };
    window.top.close();
    return false;
}
</script>
</head>
<body>
<form id="form2" runat="server">
<asp:DropDownList ID="dropListChoosing" runat="server">
<asp:ListItem Value="p.per_name">姓名</asp:ListItem><asp:ListItem Value="p.per_id">编号</asp:ListItem><asp:ListItem Value="d.dept_name">部门</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="txtChoosing" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
<asp:Button ID="btnOK" runat="server" Text="确定" OnClientClick="return Win_OK();" />
<asp:Button ID="btnReturn" runat="server" Text="返回" OnClientClick="window.top.close();return false;" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="hd_id" type="hidden" runat="server" />
<asp:GridView ID="gv_otheruser" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerSettings-Visible="false"
  AllowSorting="true" OnSorting="gv_otheruser_Sorting">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' onclick="chkSelected()" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="编号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
<asp:BoundField DataField="duty" HeaderText="职务" SortExpression="duty" />
</Columns>
</asp:GridView>
<uc:Pager ID="Pager2" runat="server" />
</form>
</body>
</html>
