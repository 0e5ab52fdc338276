<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_user_right" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用户权限</title></head>
<frameset cols="420,*" border="1">
  <frame name="leftFrame" src="userlist.aspx" />
  <frame name="rightFrame" src="userright.aspx" />
</frameset>
</html>
