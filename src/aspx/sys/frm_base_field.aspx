<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_base_field" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>基础数据</title></head>
<frameset cols="240,*" border="1">
  <frame name="base" src="baseinfo.aspx" />
  <frame name="fieldinfo" src="fieldinfo.aspx" />
</frameset>
</html>
