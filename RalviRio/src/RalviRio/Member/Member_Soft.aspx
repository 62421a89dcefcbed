<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Member.Member_Soft" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的软件</title>
</head>
<body>
<h1>我的软件</h1>
</body>
</html>
