<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_ClassPower" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.Tree" TagPrefix="jc" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>栏目权限</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<jc:JcTree ID="treeClassPower" runat="server" TreeMode="checkBox" />
</form>
</body>
</html>
