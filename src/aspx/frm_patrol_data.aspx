<%@ Page Language="C#" Inherits="selraria.aspx.frm_patrol_data" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>巡检数据</title></head>
<frameset rows="55%,*">
  <frame name="patrol" src="tj/patrol_eq.aspx" />
  <frame name="detail" src="about:blank" />
</frameset>
</html>
