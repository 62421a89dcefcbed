<%@ Page Language="C#" AutoEventWireup="true" Inherits="member_Member_Job" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的应聘</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<h1>我的应聘</h1>
<asp:Panel ID="pnlManage" runat="server">
<p>每位会员最多可以应聘 <jus:JcSpan ID="spnMemberJobLimitNum" runat="server" /> 个职位。</p>
<asp:DataList ID="dlMemberJobList" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>编号</th><th>职位</th><th>应聘时间</th><th>应聘次数</th><th>审核</th><th>操作</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("ID")%></td><td><%#Eval("JobName")%></td><td><%#Eval("AddTime")%></td><td><%#Eval("UpdateCount")%></td>
<td><%#Convert.ToInt32(Eval("IsChecked")) == 1 ? "已通过" : "未审核"%></td>
<td><a href="Member_Job.aspx?type=del&amp;ID=<%#Eval("ID")%>" onclick="return confirm('确定删除?')">删除</a></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" LinkPath="Member_Job.aspx?type=list" />
</asp:Panel>
</form>
</body>
</html>
