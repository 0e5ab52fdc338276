<%@ Page Language="C#" Inherits="selraria.aspx.selectmulper" %>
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
<asp:Label ID="lblDepartmentNumber" runat="server" Text="人数：" /><asp:Label ID="lblNumber" runat="server" />
<asp:Button ID="btnOK" runat="server" Text="确定" />
<asp:Button ID="btnCancel" runat="server" Text="取消" OnClientClick="var ret = new Object();ret.ID='';ret.Name='';window.returnValue=ret;window.top.close();return false;" />
<asp:Panel ID="Panel2" runat="server">
<div id="Div1" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gv_Sorting" OnRowDataBound="gv_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="sex" HeaderText="性别" SortExpression="sex" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
</Columns>
</asp:GridView>
</div>
</asp:Panel>
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="tbhSelectName" type="hidden" runat="server" />
</form>
</body>
</html>
