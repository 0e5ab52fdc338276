<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_system_menu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>菜单管理</title></head>
<frameset cols="260,*" border="1">
  <frame name="system_menu" src="system_menu.aspx" />
  <frame name="system_menu_edit" src="system_menu_edit.aspx" />
</frameset>
</html>
