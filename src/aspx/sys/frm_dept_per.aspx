<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_dept_per" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>部门人员</title></head>
<frameset cols="220,*">
  <frame name="department" src="department.aspx" />
  <frame name="person" src="person.aspx" />
</frameset>
</html>
