<%@ Page Language="C#" Inherits="Member_Member_Login" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>会员登录</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form method="post">
<h1>会员登录</h1>
<div id="div_result" runat="server"></div>
<p>用户名：<input type="text" name="userid" /></p>
<p>密　码：<input type="password" name="userpass" /></p>
<p>验证码：<input type="text" name="verifycode" size="6" /> <img src="../VerifyImage.aspx" alt="验证码" /></p>
<p><input type="submit" value="登录" /> <a href="Member_Reg.aspx">注册</a> <a href="member_FindPassword.aspx">忘记密码</a></p>
</form>
</body>
</html>
