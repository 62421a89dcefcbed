<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Member_Reg" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>会员注册</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 检查用户名是否已被注册
function CheckMemberID(txt) {
    if (txt.value.length == 0) return;
    JcMemberRecord.CheckMemberID(txt.value, function (res) {
        document.getElementById("spnMemberIDInfo").innerHTML = res.value ? "该用户名可以注册" : "该用户名已经被注册";
    });
}
</script>
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="frmMemberReg" runat="server">
<h1>会员注册</h1>
<asp:Panel ID="pnlRule" runat="server">
<p>注册条例：请遵守国家法律法规，不得发布违法信息；您对以您的帐号发表的内容负责。</p>
<asp:Button ID="btnAccessRule" runat="server" Text="同意注册条例" CausesValidation="false" OnClick="btnAccessRule_Click" />
</asp:Panel>
<asp:Panel ID="pnlReg" runat="server" Visible="false">
<table>
<tr><td>用户名</td><td><asp:TextBox ID="txtMemberID" runat="server" onblur="CheckMemberID(this)" /> <span id="spnMemberIDInfo"></span>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtMemberID" ErrorMessage="请填写用户名" Display="Dynamic" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtMemberID" ValidationExpression="[^'&lt;&gt;&quot;\s]{2,20}" ErrorMessage="用户名为2-20个字符，不含引号、尖括号和空格" Display="Dynamic" /></td></tr>
<tr><td>密码</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPassword" ErrorMessage="请填写密码" Display="Dynamic" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtPassword" ValidationExpression=".{6,20}" ErrorMessage="密码为6-20个字符" Display="Dynamic" /></td></tr>
<tr><td>确认密码</td><td><asp:TextBox ID="txtCheckPassword" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtCheckPassword" ErrorMessage="请再次填写密码" Display="Dynamic" />
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtCheckPassword" ControlToCompare="txtPassword" ErrorMessage="两次填写的密码不一致" Display="Dynamic" /></td></tr>
<tr><td>电子邮件</td><td><asp:TextBox ID="txtMail" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtMail" ErrorMessage="请填写电子邮件" Display="Dynamic" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtMail" ValidationExpression="[\w.+\-]+@[\w\-]+(\.[\w\-]+)+" ErrorMessage="电子邮件格式不正确" Display="Dynamic" /></td></tr>
<tr><td>密码问题</td><td><asp:TextBox ID="txtPassQuestion" runat="server" /></td></tr>
<tr><td>密码答案</td><td><asp:TextBox ID="txtPassAnswer" runat="server" /></td></tr>
<tr><td>真实姓名</td><td><asp:TextBox ID="txtRealName" runat="server" /></td></tr>
<tr><td>性别</td><td><asp:RadioButton ID="rdbBoy" runat="server" Text="男" GroupName="sex" Checked="true" /> <asp:RadioButton ID="rdbGirl" runat="server" Text="女" GroupName="sex" /></td></tr>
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
<tr><td>头像</td><td><asp:TextBox ID="txtHead" runat="server" /> 宽 <asp:TextBox ID="txtHeadWidth" runat="server" Text="80" Columns="3" /> 高 <asp:TextBox ID="txtHeadHeight" runat="server" Text="80" Columns="3" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtHeadWidth" Type="Integer" MinimumValue="1" MaximumValue="200" ErrorMessage="头像宽度为1-200" Display="Dynamic" />
<asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="txtHeadHeight" Type="Integer" MinimumValue="1" MaximumValue="200" ErrorMessage="头像高度为1-200" Display="Dynamic" /></td></tr>
<tr><td>个人简介</td><td><jus:JcTextBox ID="txtInfo" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<jus:JcButton ID="btnReg" runat="server" Text="注册" OnClick="btnReg_Click" />
</asp:Panel>
<asp:Panel ID="pnlRegSuccess" runat="server" Visible="false">
<p>注册成功，您已经登录。<a href="default.aspx">进入会员中心</a></p>
</asp:Panel>
</form>
</body>
</html>
