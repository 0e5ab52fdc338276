<%@ Page Language="C#" Inherits="selraria.aspx.sys.role" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgrdRole" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn><ItemTemplate> <input id="hdnNo" type="hidden" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="info_name" HeaderText="角色" />
<asp:BoundColumn DataField="info_code" HeaderText="代码" />
<asp:BoundColumn DataField="info_desc" HeaderText="说明" />
</Columns>
</asp:DataGrid>
<asp:GridView ID="gdv" runat="server" Visible="false" />
<input id="hdnItemIndex" type="hidden" runat="server" />
<input id="hdnEditMode" type="hidden" runat="server" />
</form>
</body>
</html>
