<%@ Page Language="C#" Inherits="selraria.aspx.jq.holiday" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>年休假</title></head>
<body>
<form id="form1" runat="server">
年度 <input id="nian" type="text" size="4" />
<input type="button" value="生成年休假" onclick="gen();" />
<span id="result"></span>
</form>
<script>
document.getElementById('nian').value = new Date().getFullYear();
function gen() {
    var nian = document.getElementById('nian').value;
    if (!confirm('重新生成 ' + nian + ' 年全体员工的年休假?')) return;
    fetch('holiday.aspx?method=nxj&nian=' + encodeURIComponent(nian)).then(function (r) { return r.json(); })
        .then(function (d) { document.getElementById('result').textContent = d.msg; alert(d.msg); });
}
</script>
</body>
</html>
