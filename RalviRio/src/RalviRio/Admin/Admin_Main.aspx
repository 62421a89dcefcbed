<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Admin_Main" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="Jc" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>管理首页</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<h3>管理员信息</h3>
<p>登录帐号：<Jc:JcSpan ID="spnMemberID" runat="server" /></p>
<p>所属用户组：<Jc:JcSpan ID="spnMemberGroup" runat="server" /></p>
<p>登录次数：<Jc:JcSpan ID="spnLoginSum" runat="server" /></p>
<p>最后登录IP：<Jc:JcSpan ID="spnLastLoginIP" runat="server" /></p>
<p>最后登录时间：<Jc:JcSpan ID="spnLastLoginTime" runat="server" /></p>
<h3>网站统计</h3>
<asp:Panel ID="pnlArticle" runat="server" Visible="false">
<p>文章总数：<Jc:JcSpan ID="spnArticleSum" runat="server" />，未审核文章：<Jc:JcSpan ID="spnNotCheckedArticle" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="pnlHR" runat="server" Visible="false">
<p>简历总数：<Jc:JcSpan ID="spnResumeSum" runat="server" />，未审核应聘：<Jc:JcSpan ID="spnNotCheckedMemberJob" runat="server" /></p>
</asp:Panel>
<p>会员总数：<Jc:JcSpan ID="spnMemberSum" runat="server" /></p>
<p>在线人数：<Jc:JcSpan ID="spnOnlineSum" runat="server" /></p>
</form>
</body>
</html>
