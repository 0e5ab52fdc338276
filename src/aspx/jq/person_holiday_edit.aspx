<%@ Page Language="C#" Inherits="selraria.aspx.jq.person_holiday_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>员工假期</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label" runat="server" Text="员工假期" />
<table>
<tr><td><asp:Label ID="lb" runat="server" Text="员工" /></td><td><input id="hd1" type="hidden" runat="server" /><asp:TextBox ID="tb_per_name" runat="server" />
    <asp:Button ID="btn1" runat="server" Text="选择" OnClientClick="selPer(); return false;" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="年度" /></td><td><input id="tb_year" type="text" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="假期类型" /></td><td><asp:DropDownList ID="ddl_hd_type" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="天数" /></td><td><asp:TextBox ID="tb_limit_day" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="次数" /></td><td><asp:TextBox ID="tb_limit_num" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label5" runat="server" Text="起始日" /></td><td><input id="tb_s_date" type="text" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label6" runat="server" Text="截止日" /></td><td><input id="tb_e_date" type="text" runat="server" /></td></tr>
<tr><td><asp:Label ID="Label7" runat="server" Text="备注" /></td><td><asp:TextBox ID="tb_memo" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<asp:Button ID="Button1" runat="server" Text="关闭" OnClientClick="window.top.close(); return false;" />
</form>
<script>
function selPer() {
    showModal('../frm_dept_sel_per.aspx', function (ret) {
        if (ret) { document.getElementById('hd1').value = ret.ID; document.getElementById('tb_per_name').value = ret.Name; }
    });
}
</script>
</body>
</html>
