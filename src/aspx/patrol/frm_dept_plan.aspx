<%@ Page Language="C#" Inherits="selraria.aspx.patrol.frm_dept_plan" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检计划</title></head>
<frameset cols="220,*">
  <frame name="department" src="department.aspx" />
  <frame name="plan" src="plan_grid.aspx" />
</frameset>
</html>
