<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.member.Member_FindPassword" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>找回密码</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<h1>找回密码</h1>
<asp:Panel ID="pnlStep1" runat="server">
<p>用户名：<asp:TextBox ID="txtMemberID" runat="server" /> <jus:JcSpan ID="spnUserIDInfo" runat="server" /></p>
<p><asp:Button ID="btnStep1" runat="server" Text="下一步" CausesValidation="false" OnClick="btnStep1_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlStep2" runat="server" Visible="false">
<p>密码问题：<jus:JcSpan ID="spnQuestion" runat="server" /></p>
<p>密码答案：<asp:TextBox ID="txtAnswer" runat="server" /></p>
<p>新密码：<asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></p>
<p>确认新密码：<asp:TextBox ID="txtCheckPassword" runat="server" TextMode="Password" />
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtCheckPassword" ControlToCompare="txtNewPassword" ErrorMessage="两次填写的密码不一致" Display="Dynamic" /></p>
<p>验证码：<asp:TextBox ID="txtVerifyCode" runat="server" Columns="6" /> <img src="../VerifyImage.aspx" alt="验证码" /></p>
<p><jus:JcButton ID="btnFindPassword" runat="server" Text="重置密码" OnClick="btnFindPassword_Click" /></p>
</asp:Panel>
</form>
<p><a href="Member_Login.aspx">返回登录</a></p>
</body>
</html>
