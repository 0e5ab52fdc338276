<%@ Page Language="C#" Inherits="selraria.aspx.selectper_pwd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择人员</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblDepartmentNumber" runat="server" Text="人数:" /><asp:Label ID="lblNumber" runat="server" />
<asp:Panel ID="Panel2" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gv_Sorting" OnRowDataBound="gv_RowDataBound">
  <Columns>
    <asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
    <asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
    <asp:BoundField HeaderText="密码" />
  </Columns>
</asp:GridView>
</asp:Panel>
<input id="hd_id" type="hidden" runat="server" />
<input id="hd_name" type="hidden" runat="server" />
<input id="hd_pwd" type="hidden" runat="server" />
<asp:Label ID="lb_pwd" runat="server" Text="密码" /><asp:TextBox ID="tb_pwd" runat="server" TextMode="Password" />
<asp:Button ID="btnOK" runat="server" Text="确定" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="取消" OnClientClick="var ret = new Object();ret.ID='';ret.Name='';window.returnValue=ret;window.top.close();return false;" />
</form>
<script>
function onclk(gridId, id, uname) {
    OnRowClick(gridId, 'hd_id', id);
    document.getElementById('hd_name').value = uname;
}
<%= msg %></script>
</body>
</html>
