<%@ Page Language="C#" Inherits="selraria.aspx.sys.authorize_agent_edit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>授权代理</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>代理人</td><td><asp:TextBox ID="tb_agent_name" runat="server" ReadOnly="true" /><input id="hd_agent" type="hidden" runat="server" />
<input type="button" value="选择" onclick="showModal('select_agent.aspx', function (ret) { if (ret) { document.getElementById('hd_agent').value = ret.ID; document.getElementById('tb_agent_name').value = ret.Name; } })" /></td></tr>
<tr><td>开始日期</td><td><asp:TextBox ID="tb_s_date" runat="server" />(yyyy-mm-dd)</td></tr>
<tr><td>结束日期</td><td><asp:TextBox ID="tb_e_date" runat="server" />(yyyy-mm-dd)</td></tr>
</table>
<asp:Button ID="btn_save" runat="server" Text="保存" OnClick="btn_save_Click" />
<input type="button" value="关闭" onclick="window.top.close()" />
</form>
<script><%= msg %></script>
</body>
</html>
