<%@ Page Language="C#" Inherits="selraria.aspx.patrol.WebForm1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检项目</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="巡检项目" /><br />
<asp:Label ID="lbl_item_name" runat="server" Text="项目名称" /><asp:TextBox ID="tb_item_name" runat="server" /><br />
<asp:Label ID="Label2" runat="server" />
<asp:Label ID="lbl_item_type" runat="server" Text="项目类型" /><asp:DropDownList ID="ddl_item_type" runat="server" /><br />
<asp:Label ID="Label3" runat="server" Text="状态" /><asp:TextBox ID="tb1" runat="server" />
<asp:ListBox ID="lst1" runat="server" /><asp:TextBox ID="tb_state" runat="server" />
<asp:LinkButton ID="LinkButton1" runat="server" Text="增加" />
<asp:LinkButton ID="LinkButton2" runat="server" Text="删除" />
<asp:LinkButton ID="LinkButton3" runat="server" Text="清空" /><br />
<asp:Label ID="lbl_seqnumber" runat="server" Text="顺序号" /><asp:TextBox ID="tb_seqnum" runat="server" /><br />
<asp:Button ID="btn_save_item" runat="server" Text="保存" />
</form>
</body>
</html>
