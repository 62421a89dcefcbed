<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Member.Member_Picture" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的图片</title>
</head>
<body>
<form id="form1" runat="server">
<h1>我的图片</h1>
</form>
</body>
</html>
