<%@ Page Language="C#" Inherits="selraria.aspx.tj.patrol_data_mx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检明细</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" PageSize="20"
  OnSorting="gdv_Sorting" OnRowDataBound="gdv_RowDataBound" OnPageIndexChanging="gdv_PageIndexChanging">
  <Columns>
    <asp:TemplateField HeaderText="序号" />
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" SortExpression="eq_id" />
    <asp:BoundField DataField="eq_name" HeaderText="设备名称" SortExpression="eq_name" />
    <asp:BoundField DataField="patrol_time" HeaderText="巡检时间" SortExpression="patrol_time" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
    <asp:BoundField DataField="pic" HeaderText="图片" />
    <asp:BoundField DataField="memo1" HeaderText="说明" />
    <asp:BoundField DataField="unusual" HeaderText="状态" SortExpression="unusual" />
  </Columns>
</asp:GridView>
</form>
<script>
// a picture the handheld uploaded (syrolin/Service1.asmx uploadfile writes it to /upfile/), a note
function clk1(pic) { if (pic != '') window.open('../../upfile/' + pic); }
function clk2(memo) { if (memo != '') alert(memo); }
</script>
</body>
</html>
