<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_role_user" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>角色成员</title></head>
<frameset cols="200,*" border="1">
  <frame name="left" src="rolelist.aspx?type=user" />
  <frame name="user" src="roleusers.aspx" />
</frameset>
</html>
