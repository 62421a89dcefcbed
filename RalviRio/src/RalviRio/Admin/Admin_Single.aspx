<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Single" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>系统维护</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form2" runat="server">
<h1><jc:JcSpan ID="spnMenu" runat="server" Text="系统维护" /></h1>
<div id="JustResultBox" runat="server" visible="false"></div>
<asp:Panel ID="pnlModify" runat="server" Visible="false">
<table>
<tr><td>旧密码</td><td><asp:TextBox ID="txtOldPwd" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtOldPwd" ErrorMessage="请填写旧密码" Display="Dynamic" /></td></tr>
<tr><td>新密码</td><td><asp:TextBox ID="txtNewPwd" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtNewPwd" ErrorMessage="请填写新密码" Display="Dynamic" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtNewPwd" ValidationExpression=".{6,20}" ErrorMessage="密码长度为6到20位" Display="Dynamic" /></td></tr>
<tr><td>确认新密码</td><td><asp:TextBox ID="txtCheckPwd" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="txtCheckPwd" ErrorMessage="请再次填写新密码" Display="Dynamic" />
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtCheckPwd" ControlToCompare="txtNewPwd" ErrorMessage="两次填写的密码不一致" Display="Dynamic" /></td></tr>
</table>
<p><jc:JcButton ID="btnModifyAdminPwd" runat="server" Text="修改密码" OnClick="btnModifyAdminPwd_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlOnline" runat="server" Visible="false">
<asp:DataList ID="dlOnlineList" runat="server">
<HeaderTemplate>用户 | IP | 所在位置 | 活动时间</HeaderTemplate>
<ItemTemplate><%# Eval("MemberID") %> | <%# Eval("IP") %> | <%# Eval("CurrArea") %> | <%# Eval("activeTime") %></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlBakDB" runat="server" Visible="false">
<p>备份数据库到 App_Data 目录（Access 数据库）。</p>
<p><asp:Button ID="btnBak" runat="server" Text="备份数据库" OnClick="btnBak_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlLog" runat="server" Visible="false">
<asp:DataList ID="dlLogList" runat="server">
<HeaderTemplate>状态 | 用户 | 操作 | 时间 | IP</HeaderTemplate>
<ItemTemplate><%# GetStatusTitle(Eval("Status").ToString()) %> | <%# Eval("MemberID") %> | <%# Eval("Description") %> | <%# Eval("AddTime") %> | <%# Eval("UserIP") %></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbLog" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlHRInfo" runat="server" Visible="false">
<p>会员总数：<jc:JcSpan ID="spnMemberSum" runat="server" /></p>
<p>简历总数：<jc:JcSpan ID="spnResumeSum" runat="server" /></p>
<p>职位申请：<jc:JcSpan ID="spnMemberJobSum" runat="server" />，已审核 <jc:JcSpan ID="spnCheckedMemberJobSum" runat="server" />，未审核 <jc:JcSpan ID="spnNotCheckedMemberJobSum" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="pnlCache" runat="server" Visible="false">
<p>缓存方式：<jc:JcSpan ID="spnCacheType" runat="server" /></p>
<p>缓存大小：<jc:JcSpan ID="spnFileCacheSize" runat="server" /> MB</p>
<p><asp:Button ID="btnClearFileCache" runat="server" Text="清空缓存" OnClick="btnClearFileCache_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlUpdateCms" runat="server" Visible="false">
<p>当前版本：<jc:JcSpan ID="spnUserVersion" runat="server" /></p>
<p>补丁版本：<jc:JcSpan ID="spnUpdateVersion" runat="server" />，适用于 <jc:JcSpan ID="spnFitVersion" runat="server" /></p>
<div id="divUpdateDes" runat="server"></div>
<p><asp:Button ID="btnCmsUpdate" runat="server" Text="立即升级" OnClick="btnCmsUpdate_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
