<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Member_Menu" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>会员菜单</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 展开或收起一组菜单
function DisplayMenu(sID, oTitle) {
    var ul = document.getElementById(sID);
    ul.style.display = ul.style.display == "none" ? "" : "none";
}
</script>
</head>
<body>
<div id="divMenuList" runat="server"></div>
</body>
</html>
