<%@ Page Language="C#" Inherits="selraria.aspx.patrol.eq_type_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>类别信息</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label3" runat="server" Text="类别信息" /><br />
<asp:Label ID="Label1" runat="server" Text="类别名称" />
<asp:TextBox ID="tbDeptName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbDeptName" ErrorMessage="类别名称不能为空" /><br />
<asp:Label ID="Label2" runat="server" Text="上级类别" />
<asp:TextBox ID="tb_updept" runat="server" ReadOnly="true" />
<asp:Button ID="btn_dept" runat="server" Text="..." Visible="false" />
<input id="hd_dept_id" type="hidden" runat="server" /><br />
<asp:Button ID="btnsave" runat="server" Text="保存" OnClick="btnsave_Click" />
<input type="button" value="关闭" onclick="window.top.close()" />
</form>
<script><%= msg %></script>
</body>
</html>
