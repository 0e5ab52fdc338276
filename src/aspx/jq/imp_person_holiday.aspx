<%@ Page Language="C#" Inherits="selraria.aspx.jq.imp_person_holiday" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>员工假期导入</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<asp:Label ID="Label1" runat="server" Text="Excel工作表sheet1，第一行为列名，各列依次为：员工编号、姓名、年份、假期名称、天数、次数、已使用天数、已使用次数、起始日期、结束日期" /><br />
<asp:HyperLink ID="HyperLink1" runat="server" Visible="false" />
<input id="fileup" type="file" runat="server" />
<asp:Button ID="btn_imp" runat="server" Text="导入" OnClick="btn_imp_Click" />
<asp:Button ID="Button1" runat="server" Text="关闭" OnClientClick="window.top.close();return false;" />
</form>
</body>
</html>
