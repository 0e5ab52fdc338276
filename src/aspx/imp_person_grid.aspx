<%@ Page Language="C#" Inherits="selraria.aspx.imp_person_grid" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>人员导入</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<asp:Label ID="Label1" runat="server" Text="Excel工作表sheet1，第一行为列名，各列依次为：工号、姓名、部门、电话、职务、密码" /><br />
<asp:HyperLink ID="HyperLink1" runat="server" Visible="false" />
<input id="fileup" type="file" runat="server" />
<asp:Button ID="btn_imp" runat="server" Text="导入" OnClick="btn_imp_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClientClick="location.href='sys/person.aspx';return false;" />
</form>
</body>
</html>
