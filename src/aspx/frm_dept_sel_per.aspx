<%@ Page Language="C#" Inherits="selraria.aspx.frm_dept_sel_per" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>选择人员</title></head>
<frameset cols="200,*" border="1">
  <frame name="dept" src="department.aspx?ispwd=<%= ispwd %>" />
  <frame name="rightFrame" src="selectper.aspx" />
</frameset>
</html>
