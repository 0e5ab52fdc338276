<%@ Page Language="C#" Inherits="selraria.aspx.select_mul_card" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/modules/Pager.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择打卡记录</title>
<script>
// Hands the checked card records to the opener: ID (record ids) and Name (their times) comma separated.
function Win_OK() {
    var ids = [], names = [], boxes = document.querySelectorAll('#gv input[type=checkbox]');
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) { ids.push(boxes[i].value); names.push(boxes[i].title); }
    document.getElementById('tbhSelectID').value = ids.join(',');
    var ret = new Object(); ret.ID = ids.join(','); ret.Name = names.join(',');
    window.returnValue = ret;
    window.top.close();
}
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lb" runat="server" Text="打卡记录" />
<asp:Label ID="lblFactory" runat="server" Text="日期" /><input id="txtsdate" type="text" runat="server" placeholder="yyyy-mm-dd" />
<asp:Label ID="Label3" runat="server" Text="至" /><input id="txtedate" type="text" runat="server" placeholder="yyyy-mm-dd" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btn_ok" runat="server" Text="确定" />
<asp:Button ID="btn_close" runat="server" Text="取消" OnClick="btn_close_Click" />
<div id="Div1" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnSorting="gv_Sorting" PagerSettings-Visible="false">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" value='<%# DataBinder.Eval(Container.DataItem, "id") %>' title='<%# DataBinder.Eval(Container.DataItem, "log_date", "{0:yyyy-MM-dd HH:mm:ss}") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="per_id" HeaderText="工号" SortExpression="per_id" />
<asp:BoundField DataField="per_name" HeaderText="姓名" SortExpression="per_name" />
<asp:BoundField DataField="log_date" HeaderText="打卡时间" SortExpression="log_date" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
<asp:BoundField DataField="eq_desc" HeaderText="设备" SortExpression="eq_desc" />
</Columns>
</asp:GridView>
</div>
<uc:Pager ID="Pager1" runat="server" />
<input id="tbhSelectID" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
</body>
</html>
