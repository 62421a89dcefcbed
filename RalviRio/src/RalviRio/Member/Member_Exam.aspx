<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.member.Member_Exam" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的考试</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><jus:JcSpan ID="spnMenu" runat="server"><a href="Member_Exam.aspx">可参加的考试</a> | <a href="Member_Exam.aspx?type=examine">我的考试结果</a></jus:JcSpan></p>
<asp:Panel ID="pnlPaperManage" runat="server" Visible="false">
<asp:DataList ID="dlPaperList" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>编号</th><th>试卷</th><th>考试时间</th><th>及格分</th><th>满分</th><th>操作</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("ID")%></td><td><%#Eval("Title")%></td><td><%#Eval("ExamineTime")%></td><td><%#Eval("BaseCent")%></td><td><%#Eval("FullCent")%></td><td><a href="../Exam.aspx?PaperID=<%#Eval("ID")%>" target="_blank">参加考试</a></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbPaper" runat="server" LinkPath="Member_Exam.aspx?type=paper" />
</asp:Panel>
<asp:Panel ID="pnlResultManage" runat="server" Visible="false">
<asp:DataList ID="dlResultList" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>试卷</th><th>考试时间</th><th>得分</th><th>阅卷</th><th>结果</th><th>评语</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("Title")%></td><td><%#Eval("AddTime")%></td><td><%#Eval("Cent")%></td>
<td><%#Convert.ToInt32(Eval("isChecked")) == 1 ? "已阅卷" : "未阅卷"%></td><td><%#Convert.ToInt32(Eval("isPass")) == 1 ? "通过" : "未通过"%></td><td><%#Eval("Comment")%></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbResult" runat="server" LinkPath="Member_Exam.aspx?type=examine" />
</asp:Panel>
</form>
</body>
</html>
