<%@ Page Language="C#" Inherits="selraria.frame.main" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>假期管理系统</title><script src="../js/common.js"></script></head>
<body style="margin:0">
<iframe name="title" src="title.aspx" scrolling="no" style="position:absolute;left:0;top:0;width:100%;height:40px;border:0"></iframe>
<iframe name="left" src="list1.aspx" style="position:absolute;left:0;top:40px;bottom:0;width:200px;height:calc(100% - 40px);border:0;border-right:1px solid #ccc"></iframe>
<iframe name="main" src="content.aspx" style="position:absolute;left:202px;top:40px;width:calc(100% - 202px);height:calc(100% - 40px);border:0"></iframe>
</body>
</html>
