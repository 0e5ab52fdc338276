<%@ Page Language="C#" Inherits="selraria.aspx.sys.frm_SetPwd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<frameset rows="*">
  <frame name="pwdedit" src="PwdEdit.aspx" />
</frameset>
</html>
