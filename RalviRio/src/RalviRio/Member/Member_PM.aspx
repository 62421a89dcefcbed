<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.member.Member_PM" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>短消息</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="frmPM" runat="server">
<p><a href="Member_PM.aspx?type=receiveBox">收件箱</a> | <a href="Member_PM.aspx?type=sendBox">发件箱</a> | <a href="Member_PM.aspx?type=add">发送短消息</a></p>
<asp:Panel ID="pnlAdd" runat="server" Visible="false">
<h1>发送短消息</h1>
<p>收信人：<jus:JcTextBox ID="txtReceiver" runat="server" Must="true" ErrMsg="请填写收信人" /></p>
<p>标　题：<jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请填写标题" /></p>
<p><jus:JcUBB ID="JcUBB1" runat="server" Target="txtContent" RelativePathPrex="../" UBBType="Basic" /><br />
<jus:JcTextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" Must="true" ErrMsg="请填写内容" /></p>
<p><jus:JcButton ID="btnAdd" runat="server" Text="发送" OnClick="btnAdd_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlList" runat="server" Visible="false">
<asp:DataList ID="dlPMList" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>标题</th><th>发信人</th><th>收信人</th><th>时间</th><th>状态</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><a href="Member_PM.aspx?type=info&amp;PMID=<%#Eval("ID")%>"><%#HttpUtility.HtmlEncode(Convert.ToString(Eval("Title")))%></a></td>
<td><%#Eval("Sender")%></td><td><%#Eval("Receiver")%></td><td><%#Eval("AddTime")%></td>
<td><%#Convert.ToInt32(Eval("IsRead")) == 1 ? "已阅读" : "未阅读"%></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbPM" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlPMInfo" runat="server" Visible="false">
<h1><jus:JcSpan ID="spnTitle" runat="server" /> <jus:JcSpan ID="spnControl" runat="server" /></h1>
<p>发信人：<jus:JcSpan ID="spnSender" runat="server" />　收信人：<jus:JcSpan ID="spnReceiver" runat="server" />　时间：<jus:JcSpan ID="spnAddTime" runat="server" />　<jus:JcSpan ID="spnIsRead" runat="server" /></p>
<div><jus:JcSpan ID="spnContent" runat="server" /></div>
<p><a href="Member_PM.aspx?type=add&amp;Receiver=<%=HttpUtility.UrlEncode(spnSender.Text)%>">回复</a></p>
</asp:Panel>
</form>
</body>
</html>
