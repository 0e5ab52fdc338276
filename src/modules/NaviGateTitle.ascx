<%@ Control Language="C#" Inherits="selraria.modules.NaviGateTitle" %>
<div class="navi">当前位置：<asp:Label ID="lblLocation" runat="server" /></div>
