<%@ Page Language="C#" Inherits="selraria.aspx.sys.baseinfo" %>
<%@ Register TagPrefix="iewc" Namespace="Microsoft.Web.UI.WebControls" Assembly="selraria" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>基础数据</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbl_base_type" runat="server" Text="类型：" /><asp:TextBox ID="tb_info_type" runat="server" Width="120" /><br />
<asp:Button ID="btn_add" runat="server" Text="增加" OnClick="btnAdd_Click" />
<asp:Button ID="btn_save" runat="server" Text="修改" OnClick="btnModify_Click" />
<asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
<div id="Div1" runat="server">
<iewc:TreeView ID="tvBase" runat="server" Target="fieldinfo" />
</div>
</form>
<script><%= msg %></script>
</body>
</html>
