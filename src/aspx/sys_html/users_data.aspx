<%@ Page Language="C#" Inherits="selraria.aspx.sys_html.users_data" %>
