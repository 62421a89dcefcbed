<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Member_Main" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>会员中心首页</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<h1>会员中心首页</h1>
<div id="divNewPM" runat="server" visible="false">您有 <jus:JcSpan ID="spnNewPM" runat="server" /> 条未读短消息，<a href="Member_PM.aspx?type=receiveBox">查看收件箱</a></div>
<table>
<tr><td>用户名</td><td><jus:JcSpan ID="spnMemberID" runat="server" /></td></tr>
<tr><td>所在部门</td><td><jus:JcSpan ID="spnMemberGroup" runat="server" /></td></tr>
<tr><td>部门权限</td><td><jus:JcSpan ID="spnMemberPower" runat="server" /></td></tr>
<tr><td>简历</td><td><jus:JcSpan ID="spnIsRegResume" runat="server" /></td></tr>
<tr><td>登录次数</td><td><jus:JcSpan ID="spnLoginSum" runat="server" /></td></tr>
<tr><td>上次登录IP</td><td><jus:JcSpan ID="spnLastLoginIP" runat="server" /></td></tr>
<tr><td>上次登录时间</td><td><jus:JcSpan ID="spnLastLoginTime" runat="server" /></td></tr>
</table>
</body>
</html>
