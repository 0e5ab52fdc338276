<%@ Page Language="C#" Inherits="selraria.aspx.sys.department_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>部门信息</title></head>
<body>
<form id="Form1" runat="server">
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="部门名称" /></td><td><asp:TextBox ID="tbDeptName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbDeptName" ErrorMessage="请输入部门名称!" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="上级部门" /></td><td><asp:TextBox ID="tbUpperDeptName" runat="server"/>
<input id="hd_dept_id" type="hidden" runat="server" />
<asp:Button ID="btn_dept" runat="server" Text="选择" CausesValidation="false" OnClientClick="selDept(); return false;" /></td></tr>
<tr><td><asp:Label ID="lbl_sort_id" runat="server" Text="排序号" /></td><td><asp:TextBox ID="txt_sort_id" runat="server" /></td></tr>
</table>
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnsave" runat="server" Text="保存" OnClick="btnsave_Click" />
</form>
<script>
function selDept() {
    showModal('department_tree.aspx', function (ret) {
        if (ret) { document.getElementById('hd_dept_id').value = ret.ID; document.getElementById('tbUpperDeptName').value = ret.Name; }
    }, '400px', '460px');
}
<%= msg %></script>
</body>
</html>
