<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Left" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>管理菜单</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function DisplayMenu(id, title) {
    var ul = document.getElementById(id);
    ul.style.display = ul.style.display == 'none' ? '' : 'none';
    title.className = ul.style.display == 'none' ? '' : 'activeMenu';
}
</script>
</head>
<body>
<div id="divMenuList" runat="server"></div>
</body>
</html>
