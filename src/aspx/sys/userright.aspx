<%@ Page Language="C#" Inherits="selraria.aspx.sys.userright" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用户权限</title>
<script>
function chg(el) {
    el.closest('tr').querySelector('input[type=hidden]').value = '1';
    document.getElementById('hdnDgChanged').value = '1';
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lblUserName" runat="server" />
<asp:Label ID="lblMenu" runat="server" Text="菜单：" /><asp:DropDownList ID="ddlApp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlApp_SelectedIndexChanged" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<input id="hdnDgChanged" type="hidden" runat="server" />
<asp:DataGrid ID="dgrdRight" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerStyle-Visible="false">
<Columns>
<asp:BoundColumn DataField="menu_name" HeaderText="菜单" />
<asp:TemplateColumn HeaderText="修改"><ItemTemplate><asp:CheckBox ID="chkIsModify" runat="server" Checked='<%# DataBinder.Eval(Container.DataItem, "if_modify").ToString() == "1" %>' onclick="chg(this)" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="查询"><ItemTemplate><asp:CheckBox ID="chkIsQuery" runat="server" Checked='<%# DataBinder.Eval(Container.DataItem, "if_query").ToString() == "1" %>' onclick="chg(this)" /><input id="hdnChanged" type="hidden" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<uc:Pager ID="Pager1" runat="server" />
</form>
</body>
</html>
