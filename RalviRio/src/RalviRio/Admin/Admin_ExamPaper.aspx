<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_ExamPaper" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>试卷管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_ExamPaper.aspx">试卷管理</a> | <a href="Admin_ExamPaper.aspx?type=add">添加试卷</a> | <a href="Admin_ExamQuestion.aspx">题库管理</a> | <a href="Admin_ExamResult.aspx">考试结果</a></p>
<div id="divContent" runat="server">
<jus:JcDiv ID="divInfo" runat="server" Visible="false">
<p>试卷名称：<jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请输入试卷名称" /></p>
<p>满分：<jus:JcTextBox ID="txtFullCent" runat="server" Type="Numeric" Must="true" ErrMsg="请输入满分" />
及格分：<jus:JcTextBox ID="txtBaseCent" runat="server" Type="Numeric" Must="true" ErrMsg="请输入及格分" />
考试时间：<jus:JcTextBox ID="txtExamineTime" runat="server" />（分钟）</p>
<p>说明：<jus:JcUBB ID="JcUBB1" runat="server" Target="txtDescription" /><br /><jus:JcTextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="5" /></p>
<p>题目：<asp:TextBox ID="txtQuestions" runat="server" Width="400px" />（题目编号，以逗号隔开）
<a href="javascript:" onclick="window.open('Admin_MiniQuestionList.aspx', 'pick', 'width=600,height=500,scrollbars=yes')">选择题目</a></p>
<p>考试部门：<asp:DropDownList ID="ddlMemberGroup" runat="server" DataTextField="GroupName" DataValueField="ID" />
<asp:CheckBox ID="ckbIsLimit" runat="server" Text="限定考生" /></p>
<p>允许考试的会员：<jus:JcTextBox ID="txtAcceptMember" runat="server" /> 不允许考试的会员：<jus:JcTextBox ID="txtExceptMember" runat="server" /></p>
<p><jus:JcButton ID="btnSavePaper" runat="server" Text="保存" OnClick="btnSavePaper_Click" /></p>
</jus:JcDiv>
<jus:JcDiv ID="divList" runat="server">
<p>关键字：<asp:TextBox ID="tboxKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlPaperList" runat="server">
<HeaderTemplate>选择 | 编号 | 试卷 | 满分 | 及格分 | 考试人数 | 添加时间 | 操作</HeaderTemplate>
<ItemTemplate><input type="checkbox" name="IDList" value="<%# Eval("ID") %>" /> | <%# Eval("ID") %> | <%# Eval("Title") %> | <%# Eval("FullCent") %> | <%# Eval("BaseCent") %> | <%# Eval("MemberCount") %> | <%# Eval("AddTime") %> |
<a href="Admin_ExamPaper.aspx?type=edit&amp;PaperID=<%# Eval("ID") %>">修改</a> <a href="Admin_ExamPaper.aspx?type=del&amp;PaperID=<%# Eval("ID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
<p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</jus:JcDiv>
</div>
</form>
</body>
</html>
