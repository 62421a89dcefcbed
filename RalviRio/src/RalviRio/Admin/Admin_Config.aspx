<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Config" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="Jc" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>网站参数设置</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<h3>网站参数设置</h3>
<table>
<tr><td>网站名称</td><td><Jc:JcTextBox ID="txtSiteTitle" runat="server" Must="true" ErrMsg="请填写网站名称" /></td></tr>
<tr><td>网站地址</td><td><Jc:JcTextBox ID="txtSiteUrl" runat="server" /></td></tr>
<tr><td>备案号</td><td><Jc:JcTextBox ID="txtSiteCert" runat="server" /></td></tr>
<tr><td>关键字</td><td><Jc:JcTextBox ID="txtSiteKeyword" runat="server" /></td></tr>
<tr><td>网站描述</td><td><Jc:JcTextBox ID="txtSiteDescription" runat="server" /></td></tr>
<tr><td>风格名称</td><td><Jc:JcTextBox ID="txtSkinName" runat="server" Must="true" ErrMsg="请填写风格名称" /></td></tr>
<tr><td>联系邮箱</td><td><Jc:JcTextBox ID="txtContactMail" runat="server" /></td></tr>
<tr><td>SMTP服务器</td><td><Jc:JcTextBox ID="txtSMTP" runat="server" /></td></tr>
<tr><td>邮箱帐号</td><td><Jc:JcTextBox ID="txtMailUserID" runat="server" /></td></tr>
<tr><td>邮箱密码</td><td><Jc:JcTextBox ID="txtMailPassword" runat="server" /></td></tr>
<tr><td>货币名称</td><td><Jc:JcTextBox ID="txtMoneyName" runat="server" /></td></tr>
<tr><td>无图片时显示</td><td><Jc:JcTextBox ID="txtNonePicture" runat="server" /></td></tr>
<tr><td>会员发表文章得货币</td><td><Jc:JcTextBox ID="txtMemberArticleMoney" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>会员发表软件得货币</td><td><Jc:JcTextBox ID="txtMemberSoftMoney" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>会员发表图片得货币</td><td><Jc:JcTextBox ID="txtMemberPictureMoney" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>新会员用户组</td><td><asp:DropDownList ID="ddlGroupList" runat="server" DataTextField="GroupName" DataValueField="ID" /></td></tr>
<tr><td>新会员等级</td><td><Jc:JcTextBox ID="txtNewMemberRank" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>新会员积分</td><td><Jc:JcTextBox ID="txtNewMemberCent" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>新会员货币</td><td><Jc:JcTextBox ID="txtNewMemberMoney" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbIsLocked" runat="server" Text="新会员需审核(锁定)" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbIsOpenCache" runat="server" Text="开启缓存" /></td></tr>
<tr><td>缓存方式</td><td><asp:DropDownList ID="ddlCacheProvider" runat="server"><asp:ListItem Value="Memory">内存</asp:ListItem><asp:ListItem Value="File">文件</asp:ListItem></asp:DropDownList></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbIsCountOnline" runat="server" Text="统计在线人数" /></td></tr>
<tr><td>缓存刷新时间(分钟)</td><td><Jc:JcTextBox ID="txtCacheRefreshTimeSpan" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>在线超时(分钟)</td><td><Jc:JcTextBox ID="txtOnlineTimeSpan" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>发表间隔(秒)</td><td><Jc:JcTextBox ID="txtPostTimeSpan" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td>刷新间隔(秒)</td><td><Jc:JcTextBox ID="txtRefreshTimeSpan" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbIsOpenSafeUrl" runat="server" Text="开启防盗链" /></td></tr>
<tr><td>加密密钥</td><td><Jc:JcTextBox ID="txtEncryptKey" runat="server" Must="true" ErrMsg="请填写加密密钥" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbAllowUpImg" runat="server" Text="允许上传图片" /></td></tr>
<tr><td>图片类型</td><td><Jc:JcTextBox ID="txtUpImgExt" runat="server" /></td></tr>
<tr><td>图片大小(KB)</td><td><Jc:JcTextBox ID="txtUpImgSize" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="ckbAllowUpFile" runat="server" Text="允许上传文件" /></td></tr>
<tr><td>文件类型</td><td><Jc:JcTextBox ID="txtUpFileExt" runat="server" /></td></tr>
<tr><td>文件大小(KB)</td><td><Jc:JcTextBox ID="txtUpFileSize" runat="server" Must="true" Type="Numeric" ErrMsg="请填写数字" /></td></tr>
</table>
<Jc:JcButton ID="btnSave" runat="server" Text="保存设置" OnClick="btnSave_Click" />
</form>
</body>
</html>
