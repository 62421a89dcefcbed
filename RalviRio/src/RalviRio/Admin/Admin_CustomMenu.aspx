<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_CustomMenu" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>自定义管理菜单</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function DisplayMenu(id, title) {
    var ul = document.getElementById(id);
    ul.style.display = ul.style.display == 'none' ? '' : 'none';
    title.className = ul.style.display == 'none' ? '' : 'activeMenu';
}
function LayoutHandler(query) {
    var xhr = new XMLHttpRequest();
    xhr.open('GET', 'Admin_LayoutHandler.aspx?' + query + '&t=' + new Date().getTime(), false);
    xhr.send(null);
    return xhr.responseText;
}
// 显示或隐藏菜单,处理器返回 "菜单ID$1"(显示) 或 "菜单ID$0"(不显示)
function toogleMenu(menuID, isParent) {
    var result = LayoutHandler('menuop=toogle&menuid=' + encodeURIComponent(menuID) + '&isparent=' + (isParent ? 1 : 0)).split('$');
    var note = document.getElementById(menuID);
    if (result.length == 2 && note != null) {
        note.className = result[1] == '1' ? 'noteShow' : 'noteHidden';
        note.innerHTML = result[1] == '1' ? '显示' : '不显示';
    }
}
// 与上一个一级菜单交换序号,处理器返回新的菜单
function orderMenu(menuID, preMenuID, menuSort, preMenuSort) {
    var menu = LayoutHandler('menuop=order&mid=' + encodeURIComponent(menuID) + '&premid=' + encodeURIComponent(preMenuID) + '&midsort=' + menuSort + '&premidsort=' + preMenuSort);
    if (menu != '') document.getElementById('divMenuList').innerHTML = menu;
}
</script>
</head>
<body>
<div id="divMenuList" runat="server"></div>
</body>
</html>
