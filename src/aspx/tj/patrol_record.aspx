<%@ Page Language="C#" Inherits="selraria.aspx.tj.patrol_record" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检记录</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="gdv" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
  OnRowDataBound="gdv_RowDataBound" OnPageIndexChanging="gdv_PageIndexChanging">
  <Columns>
    <asp:TemplateField HeaderText="序号" />
    <asp:BoundField DataField="per_name" HeaderText="巡检人" />
    <asp:BoundField DataField="class_name" HeaderText="班次" />
    <asp:BoundField DataField="eq_id" HeaderText="设备编号" />
    <asp:BoundField DataField="eq_name" HeaderText="设备名称" />
    <asp:BoundField DataField="patrol_date" HeaderText="日期" DataFormatString="{0:yyyy-MM-dd}" />
    <asp:BoundField DataField="item_name" HeaderText="巡检项目" />
    <asp:BoundField DataField="default_value" HeaderText="标准值" />
    <asp:HyperLinkField HeaderText="巡检单" Text="明细" DataNavigateUrlFields="record_id" DataNavigateUrlFormatString="patrol_data_mx.aspx?id={0}" />
  </Columns>
</asp:GridView>
</form>
</body>
</html>
