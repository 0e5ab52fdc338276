<%@ Page Language="C#" Inherits="selraria.aspx.sys.PowerList" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>权限查询</title></head>
<body>
<form id="Form1" runat="server">
<asp:RadioButton ID="rbtnUserRight" runat="server" Visible="false" />
人员：<asp:Label ID="lblUserName" runat="server" />
<asp:DataGrid ID="dgGroup" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="info_name" HeaderText="角色" />
<asp:BoundColumn DataField="info_desc" HeaderText="说明" />
</Columns>
</asp:DataGrid>
<asp:Label ID="lblMenu" runat="server" Text="菜单：" /><asp:DropDownList ID="ddlApp" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlApp_SelectedIndexChanged" />
<input id="hdnDgChanged" type="hidden" runat="server" />
<asp:DataGrid ID="dgrdRight" runat="server" AutoGenerateColumns="false" AllowPaging="true" PagerStyle-Visible="false">
<Columns>
<asp:BoundColumn DataField="menu_name" HeaderText="菜单" />
<asp:BoundColumn DataField="if_modify" HeaderText="修改" />
<asp:BoundColumn DataField="if_query" HeaderText="查询" />
</Columns>
</asp:DataGrid>
<uc:Pager ID="Pager1" runat="server" />
</form>
</body>
</html>
