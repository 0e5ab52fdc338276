<%@ Page Language="C#" Inherits="selraria.frame.main" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>假期管理系统</title><script src="../js/common.js"></script></head>
<frameset rows="40,*" border="0">
  <frame name="top" src="title.aspx" scrolling="no" />
  <frameset cols="200,*" border="1">
    <frame name="left" src="list1.aspx" />
    <frame name="main" src="content.aspx" />
  </frameset>
</frameset>
</html>
