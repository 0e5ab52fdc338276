<%@ Page Language="C#" Inherits="selraria.frame.content3" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>首页</title></head>
<body>
<form id="form1" runat="server">
<asp:Image ID="Image6" runat="server" Visible="false" /><asp:Label ID="Label6" runat="server" Text="我的假期" /> <asp:LinkButton ID="LinkButton6" runat="server" Visible="false" />
<asp:GridView ID="gv_holiday" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" EmptyDataText="无"
  OnRowDataBound="gv_holiday_RowDataBound" OnPageIndexChanging="gv_holiday_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="hd_name" HeaderText="假期类型" />
    <asp:BoundField DataField="year" HeaderText="年度" />
    <asp:BoundField DataField="hd_days" HeaderText="天数" />
    <asp:BoundField DataField="use_days" HeaderText="已休" />
    <asp:BoundField DataField="left_days" HeaderText="剩余" />
  </Columns>
</asp:GridView>
<input id="hd_holiday" type="hidden" runat="server" />
<br /><asp:Image ID="Image3" runat="server" Visible="false" /><asp:Label ID="Label3" runat="server" Text="待审批请假" /> <asp:LinkButton ID="LinkButton3" runat="server" Visible="false" />
<asp:GridView ID="gv_qj" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" EmptyDataText="无"
  OnRowDataBound="gv_qj_RowDataBound" OnPageIndexChanging="gv_qj_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="编号" />
    <asp:BoundField DataField="per_name" HeaderText="申请人" />
    <asp:BoundField DataField="hd_name" HeaderText="类型" />
    <asp:BoundField DataField="approve_state" HeaderText="状态" />
    <asp:BoundField DataField="apply_days" HeaderText="天数" />
  </Columns>
</asp:GridView>
<input id="hd3" type="hidden" runat="server" />
<br /><asp:Image ID="Image2" runat="server" Visible="false" /><asp:Label ID="Label2" runat="server" Text="待审批加班" /> <asp:LinkButton ID="LinkButton2" runat="server" Visible="false" />
<asp:GridView ID="gv_jb" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" EmptyDataText="无"
  OnRowDataBound="gv_jb_RowDataBound" OnPageIndexChanging="gv_jb_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="编号" />
    <asp:BoundField DataField="per_name" HeaderText="申请人" />
    <asp:BoundField DataField="hd_name" HeaderText="类型" />
    <asp:BoundField DataField="approve_state" HeaderText="状态" />
    <asp:BoundField DataField="apply_days" HeaderText="天数" />
  </Columns>
</asp:GridView>
<input id="hd1" type="hidden" runat="server" />
<br /><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Label ID="Label1" runat="server" Text="待审批补休" /> <asp:LinkButton ID="LinkButton1" runat="server" Visible="false" />
<asp:GridView ID="gv_rest" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" EmptyDataText="无"
  OnRowDataBound="gv_rest_RowDataBound" OnPageIndexChanging="gv_rest_PageIndexChanging">
  <Columns>
    <asp:BoundField DataField="id" HeaderText="编号" />
    <asp:BoundField DataField="per_name" HeaderText="申请人" />
    <asp:BoundField DataField="hd_name" HeaderText="类型" />
    <asp:BoundField DataField="approve_state" HeaderText="状态" />
    <asp:BoundField DataField="apply_days" HeaderText="天数" />
  </Columns>
</asp:GridView>
<input id="hd2" type="hidden" runat="server" />
</form>
<script><%= msg %></script>
</body>
</html>
