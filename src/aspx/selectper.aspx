<%@ Page Language="C#" Inherits="selraria.aspx.selectper" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择人员</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblDepartmentNumber" runat="server" Text="人数：" /><asp:Label ID="lblNumber" runat="server" />
<asp:Button ID="Button1" runat="server" Text="确定" OnClientClick="window.top.close();return false;" />
<asp:Button ID="btnCancel" runat="server" Text="取消" OnClientClick="var ret = new Object();ret.ID='';ret.Name='';window.returnValue=ret;window.top.close();return false;" />
<asp:Panel ID="Panel2" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gv_Sorting" OnRowDataBound="gv_RowDataBound">
<Columns>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="sex" HeaderText="性别" SortExpression="sex" />
<asp:BoundField DataField="dept_name" HeaderText="部门" SortExpression="dept_name" />
</Columns>
</asp:GridView>
</asp:Panel>
<input id="hd" type="hidden" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
<input id="tbhSelectName" type="hidden" runat="server" />
</form>
</body>
</html>
