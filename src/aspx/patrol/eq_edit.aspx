<%@ Page Language="C#" Inherits="selraria.aspx.patrol.eq_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>设备信息</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label8" runat="server" Text="设备信息" /><br />
<asp:Label ID="Label1" runat="server" Text="设备编号" /><asp:TextBox ID="tb_eq_id" runat="server" /><asp:Label ID="Label9" runat="server" Text="*" /><br />
<asp:Label ID="Label2" runat="server" Text="设备名称" /><asp:TextBox ID="tb_eq_name" runat="server" /><br />
<asp:Label ID="lblPro_Type" runat="server" Text="卡号" /><asp:TextBox ID="tb_card_id" runat="server" /><br />
<asp:Label ID="Label3" runat="server" Text="卡编号" /><asp:TextBox ID="tb_card_no" runat="server" /><br />
<asp:Label ID="Label6" runat="server" Text="设备类别" /><asp:DropDownList ID="ddl_eq_type" runat="server" /><br />
<asp:Label ID="Label5" runat="server" Text="状态" />
<asp:DropDownList ID="ddl_card_state" runat="server"><asp:ListItem>正常</asp:ListItem><asp:ListItem>停用</asp:ListItem></asp:DropDownList>
<asp:Label ID="Label17" runat="server" /><br />
<asp:Label ID="Label13" runat="server" Text="描述" /><asp:TextBox ID="tb_eq_desc" runat="server" TextMode="MultiLine" /><br />
<input id="content2" type="hidden" runat="server" />
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<asp:Button ID="btn_continue" runat="server" Text="继续增加" OnClick="btn_continue_Click" />
<asp:Button ID="btn_close" runat="server" Text="关闭" OnClientClick="window.top.close(); return false;" />
</form>
</body>
</html>
