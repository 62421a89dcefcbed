<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Member_Info" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的资料</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<h1><jus:JcSpan ID="spnCurrMenu" runat="server" Text="我的资料" /></h1>
<table>
<tr><td>旧密码</td><td><asp:TextBox ID="txtOldPass" runat="server" TextMode="Password" /> 不修改密码请留空</td></tr>
<tr><td>新密码</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtPassword" ValidationExpression=".{6,20}" ErrorMessage="密码为6-20个字符" Display="Dynamic" /></td></tr>
<tr><td>确认新密码</td><td><asp:TextBox ID="txtCheckPassword" runat="server" TextMode="Password" />
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtCheckPassword" ControlToCompare="txtPassword" ErrorMessage="两次填写的密码不一致" Display="Dynamic" /></td></tr>
<tr><td>电子邮件</td><td><asp:TextBox ID="txtMail" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator12" runat="server" ControlToValidate="txtMail" ValidationExpression="[\w.+\-]+@[\w\-]+(\.[\w\-]+)+" ErrorMessage="电子邮件格式不正确" Display="Dynamic" /></td></tr>
<tr><td>真实姓名</td><td><asp:TextBox ID="txtRealName" runat="server" /></td></tr>
<tr><td>性别</td><td><asp:RadioButton ID="rdbBoy" runat="server" Text="男" GroupName="sex" /> <asp:RadioButton ID="rdbGirl" runat="server" Text="女" GroupName="sex" /></td></tr>
<tr><td>主页</td><td><asp:TextBox ID="txtHomeWeb" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtHomeWeb" ValidationExpression="https?://\S+" ErrorMessage="主页地址以http://开头" Display="Dynamic" /></td></tr>
<tr><td>QQ</td><td><asp:TextBox ID="txtQQ" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator5" runat="server" ControlToValidate="txtQQ" ValidationExpression="\d{5,12}" ErrorMessage="QQ号为5-12位数字" Display="Dynamic" /></td></tr>
<tr><td>MSN</td><td><asp:TextBox ID="txtMSN" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator6" runat="server" ControlToValidate="txtMSN" ValidationExpression="[\w.+\-]+@[\w\-]+(\.[\w\-]+)+" ErrorMessage="MSN格式不正确" Display="Dynamic" /></td></tr>
<tr><td>电话</td><td><asp:TextBox ID="txtTel" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator7" runat="server" ControlToValidate="txtTel" ValidationExpression="[\d\-\s]{6,20}" ErrorMessage="电话号码格式不正确" Display="Dynamic" /></td></tr>
<tr><td>手机</td><td><asp:TextBox ID="txtMobile" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator8" runat="server" ControlToValidate="txtMobile" ValidationExpression="\d{11}" ErrorMessage="手机号码为11位数字" Display="Dynamic" /></td></tr>
<tr><td>地址</td><td><asp:TextBox ID="txtAddress" runat="server" /></td></tr>
<tr><td>头像</td><td><asp:TextBox ID="txtHead" runat="server" /> 宽 <asp:TextBox ID="txtHeadWidth" runat="server" Columns="3" /> 高 <asp:TextBox ID="txtHeadHeight" runat="server" Columns="3" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtHeadWidth" Type="Integer" MinimumValue="1" MaximumValue="200" ErrorMessage="头像宽度为1-200" Display="Dynamic" />
<asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="txtHeadHeight" Type="Integer" MinimumValue="1" MaximumValue="200" ErrorMessage="头像高度为1-200" Display="Dynamic" /></td></tr>
<tr><td>个人简介</td><td><asp:TextBox ID="txtInfo" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<jus:JcButton ID="btnEdit" runat="server" Text="保存资料" OnClick="btnEdit_Click" />
</form>
</body>
</html>
