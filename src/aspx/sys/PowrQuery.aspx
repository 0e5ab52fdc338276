<%@ Page Language="C#" Inherits="selraria.aspx.sys.PowrQuery" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>权限查询</title></head>
<frameset cols="420,*" border="1">
  <frame name="leftFrame" src="userlist.aspx?FromPage=frm_power_query.aspx" />
  <frame name="rightFrame" src="powerlist.aspx" />
</frameset>
</html>
