<%@ Page Language="C#" Inherits="selraria.html.menu_data" %>
