<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_ExamQuestion" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>题库管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server" enctype="multipart/form-data">
<p><a href="Admin_ExamQuestion.aspx">题库管理</a> | <a href="Admin_ExamQuestion.aspx?type=add">添加题目</a> | <a href="Admin_ExamPaper.aspx">试卷管理</a> | <a href="Admin_ExamResult.aspx">考试结果</a></p>
<div id="divList" runat="server" visible="false">
<p>题型：<asp:DropDownList ID="ddlSearchClass" runat="server"><asp:ListItem Value="0">单选题</asp:ListItem><asp:ListItem Value="1">多选题</asp:ListItem><asp:ListItem Value="2">填空题</asp:ListItem><asp:ListItem Value="3">判断题</asp:ListItem><asp:ListItem Value="4">问答题</asp:ListItem><asp:ListItem Value="5">看图作答</asp:ListItem><asp:ListItem Value="-1" Selected="True">所有题型</asp:ListItem></asp:DropDownList>
关键字：<asp:TextBox ID="tboxKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlQuestionList" runat="server">
<HeaderTemplate>选择 | 编号 | 题目 | 题型 | 分数 | 添加时间 | 操作</HeaderTemplate>
<ItemTemplate><input type="checkbox" name="IDList" value="<%# Eval("ID") %>" /> | <%# Eval("ID") %> | <%# Eval("Title") %> | <%# GetClassName(Convert.ToInt32(Eval("QuestionClass"))) %> | <%# Eval("DefineCent") %> | <%# Eval("AddTime") %> |
<a href="Admin_ExamQuestion.aspx?type=add&amp;QuestionID=<%# Eval("ID") %>">修改</a> <a href="Admin_ExamQuestion.aspx?type=del&amp;QuestionID=<%# Eval("ID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
<p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</div>
<div id="divInfo" runat="server" visible="false">
<p>题型：<asp:DropDownList ID="ddlQuestionClass" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlQuestionClass_SelectedIndexChanged"><asp:ListItem Value="0">单选题</asp:ListItem><asp:ListItem Value="1">多选题</asp:ListItem><asp:ListItem Value="2">填空题</asp:ListItem><asp:ListItem Value="3">判断题</asp:ListItem><asp:ListItem Value="4">问答题</asp:ListItem><asp:ListItem Value="5">看图作答</asp:ListItem></asp:DropDownList></p>
<p>题目：<jus:JcTextBox ID="txtTitle" runat="server" TextMode="MultiLine" Must="true" ErrMsg="请输入题目" /></p>
<p>分数：<jus:JcTextBox ID="txtDefineCent" runat="server" Type="Numeric" Must="true" ErrMsg="请输入分数" /></p>
<div id="divSelection" runat="server">A：<jus:JcTextBox ID="txtA" runat="server" /> B：<jus:JcTextBox ID="txtB" runat="server" /> C：<jus:JcTextBox ID="txtC" runat="server" /> D：<jus:JcTextBox ID="txtD" runat="server" />
<div id="divMoreSelection" runat="server" visible="false">E：<jus:JcTextBox ID="txtE" runat="server" /> F：<jus:JcTextBox ID="txtF" runat="server" /> G：<jus:JcTextBox ID="txtG" runat="server" /></div></div>
<div id="divUpfile" runat="server" visible="false">题目图片：<asp:FileUpload ID="fluPicture" runat="server" /> <jus:JcSpan ID="spnUpfileMsg" runat="server" Visible="false" Text="（不更换图片请留空）" /></div>
<p>答案：<jus:JcTextBox ID="txtAnswer" runat="server" TextMode="MultiLine" /></p>
<p><jus:JcButton ID="btnSaveQuestion" runat="server" Text="保存" OnClick="btnSaveQuestion_Click" /></p>
</div>
</form>
</body>
</html>
