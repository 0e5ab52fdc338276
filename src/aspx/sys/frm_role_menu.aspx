<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_role_menu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色权限</title></head>
<frameset cols="360,*" border="1">
  <frame name="leftFrame" src="role.aspx?FromPage=frm_role_menu.aspx" />
  <frame name="rightFrame" src="menu.aspx" />
</frameset>
</html>
