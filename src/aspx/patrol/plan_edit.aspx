<%@ Page Language="C#" Inherits="selraria.aspx.patrol.plan_edit" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检计划</title></head>
<body>
<form id="Form1" runat="server">
<uc:Pager ID="Pager1" runat="server" Visible="false" />
<asp:Label ID="Label1" runat="server" Text="巡检计划" /><br />
<asp:Label ID="Label4" runat="server" Text="部门" /><asp:TextBox ID="tb_dept" runat="server" ReadOnly="true" />
<asp:Button ID="btn_dept" runat="server" Text="..." OnClientClick="pick('../select_mul_department.aspx', 'hd_dept', 'tb_dept'); return false;" />
<input id="hd_dept" type="hidden" runat="server" /><br />
<asp:Label ID="Label3" runat="server" Text="班次" /><asp:TextBox ID="tb_class" runat="server" ReadOnly="true" />
<asp:Button ID="btn_class" runat="server" Text="..." OnClientClick="pick('../select_mul_class.aspx', 'hd_class', 'tb_class'); return false;" />
<input id="hd_class" type="hidden" runat="server" onserverchange="hd_class_ServerChange" /><br />
<asp:Label ID="Label2" runat="server" Text="巡检路线" /><asp:TextBox ID="tb_route" runat="server" ReadOnly="true" />
<asp:Button ID="btn_route" runat="server" Text="..." OnClientClick="pick('../select_mul_route.aspx', 'hd_route', 'tb_route'); return false;" />
<input id="hd_route" type="hidden" runat="server" /><br />
<asp:Label ID="Label6" runat="server" Text="巡检次数" /><asp:TextBox ID="tb_times" runat="server" />
<asp:Label ID="Label7" runat="server" Text="次" /><br />
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<asp:Button ID="btn_close" runat="server" Text="关闭" OnClientClick="window.top.close(); return false;" />
</form>
<script>
// a picker's choice (ret.ID, ret.Name) into the hidden id field and the name box
function pick(url, id, name) {
    showModal(url, function (ret) {
        if (ret) { document.getElementById(id).value = ret.ID; document.getElementById(name).value = ret.Name; }
    });
}
</script>
<script><%= msg %></script>
</body>
</html>
