<%@ Page Language="C#" Inherits="Admin_Admin_Login" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>管理员登录</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form method="post" action="Admin_Login.aspx">
<h1>管理员登录</h1>
<div id="div_result" runat="server"></div>
<p>用户名：<input type="text" name="userid" /></p>
<p>密　码：<input type="password" name="password" /></p>
<p>验证码：<input type="text" name="verifycode" size="6" /> <img src="../VerifyImage.aspx" alt="验证码" /></p>
<p><input type="submit" value="登录" /></p>
</form>
</body>
</html>
