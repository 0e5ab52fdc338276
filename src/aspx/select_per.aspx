<%@ Page Language="C#" Inherits="selraria.aspx.select_per" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择人员</title>
<script>
// Checked people of the grid into the list (once each); selected ones out of it.
function addPer() {
    var lst = document.getElementById('lst_per'), boxes = document.querySelectorAll('#gv input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++) {
        if (!boxes[i].checked) continue;
        var have = false;
        for (var j = 0; j < lst.options.length; j++) if (lst.options[j].value == boxes[i].value) have = true;
        if (!have) lst.options.add(new Option(boxes[i].title, boxes[i].value));
        boxes[i].checked = false;
    }
}
function delPer() {
    var lst = document.getElementById('lst_per');
    for (var j = lst.options.length - 1; j >= 0; j--) if (lst.options[j].selected) lst.remove(j);
}
// Hands the people in the list to the opener: ID and Name comma separated.
function Win_OK() {
    var lst = document.getElementById('lst_per'), ids = [], names = [];
    for (var j = 0; j < lst.options.length; j++) { ids.push(lst.options[j].value); names.push(lst.options[j].text); }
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
<asp:Button ID="btn_cancel" runat="server" Text="取消" OnClientClick="var ret = new Object();ret.ID='';ret.Name='';window.returnValue=ret;window.top.close();return false;" />
<asp:Panel ID="Panel2" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gv_Sorting" OnRowDataBound="gv_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "per_id") %>' title='<%# DataBinder.Eval(Container.DataItem, "per_name") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="sex" HeaderText="性别" SortExpression="sex" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
</Columns>
</asp:GridView>
</asp:Panel>
<asp:Button ID="btn1" runat="server" Text="加入 &gt;&gt;" OnClientClick="addPer();return false;" />
<asp:Button ID="btn2" runat="server" Text="&lt;&lt; 移出" OnClientClick="delPer();return false;" />
<asp:Panel ID="Panel1" runat="server">
<asp:ListBox ID="lst_per" runat="server" SelectionMode="Multiple" Rows="10" Width="200px" />
</asp:Panel>
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="tbhSelectName" type="hidden" runat="server" />
</form>
</body>
</html>
