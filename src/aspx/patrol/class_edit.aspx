<%@ Page Language="C#" Inherits="selraria.aspx.kq.class_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>班次</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label5" runat="server" Text="班次信息" /><br />
<asp:Label ID="Label" runat="server" Text="班次名称" /><asp:TextBox ID="tb_class_name" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tb_class_name" ErrorMessage="班次名称不能为空" /><br />
<asp:Label ID="Label3" runat="server" Text="上班" />
<asp:DropDownList ID="ddl_on_type" runat="server"><asp:ListItem Value="-1">昨天</asp:ListItem><asp:ListItem Value="0" Selected="True">今天</asp:ListItem><asp:ListItem Value="1">明天</asp:ListItem></asp:DropDownList>
<asp:Label ID="Label8" runat="server" Text="时间" /><input id="tb_on_time" type="text" runat="server" placeholder="08:00" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="tb_on_time" ErrorMessage="上班时间不能为空" /><br />
<asp:Label ID="lbl_finish_state" runat="server" Text="下班" />
<asp:DropDownList ID="ddl_off_type" runat="server"><asp:ListItem Value="-1">昨天</asp:ListItem><asp:ListItem Value="0" Selected="True">今天</asp:ListItem><asp:ListItem Value="1">明天</asp:ListItem></asp:DropDownList>
<asp:Label ID="Label9" runat="server" Text="时间" /><input id="tb_off_time" type="text" runat="server" placeholder="16:00" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="tb_off_time" ErrorMessage="下班时间不能为空" /><br />
<input id="hd_id" type="hidden" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<asp:Button ID="Button1" runat="server" Text="关闭" CausesValidation="false" OnClientClick="window.top.close(); return false;" />
</form>
</body>
</html>
