<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_ExamResult" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>考试结果</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function CountCent(box, max) {
    if (parseInt(box.value) > max) box.value = max;
    var sum = 0, inputs = document.getElementsByTagName('input');
    for (var i = 0; i < inputs.length; i++) if (inputs[i].name.indexOf('EQC_') == 0) sum += parseInt(inputs[i].value) || 0;
    document.getElementById('divCentSum').innerHTML = sum;
}
</script>
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_ExamResult.aspx">考试结果</a> | <a href="Admin_ExamPaper.aspx">试卷管理</a> | <a href="Admin_ExamQuestion.aspx">题库管理</a></p>
<asp:Panel ID="pnlManage" runat="server">
<asp:DataList ID="dlExamResultList" runat="server">
<HeaderTemplate>编号 | 考生 | 试卷 | 考试时间 | 成绩 | 评阅 | 及格 | 操作</HeaderTemplate>
<ItemTemplate><%# Eval("ID") %> | <%# Eval("MemberID") %> | <%# Eval("Title") %> | <%# Eval("AddTime") %> | <%# Eval("Cent") %> |
<%# Convert.ToInt32(Eval("isChecked")) == 1 ? "已评阅" : "未评阅" %> | <%# Convert.ToInt32(Eval("isPass")) == 1 ? "及格" : "不及格" %> |
<a href="Admin_ExamResult.aspx?type=correct&amp;MemberID=<%# Server.UrlEncode(Convert.ToString(Eval("MemberID"))) %>&amp;PaperID=<%# Eval("PaperID") %>">评阅</a>
<a href="Admin_ExamResult.aspx?type=del&amp;ResultID=<%# Eval("ID") %>&amp;MemberID=<%# Server.UrlEncode(Convert.ToString(Eval("MemberID"))) %>&amp;PaperID=<%# Eval("PaperID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlCorrect" runat="server" Visible="false">
<div id="divExamQuestions" runat="server"></div>
<p>总分：<span id="divCentSum" runat="server"></span></p>
<p>评语：<jus:JcTextBox ID="txtComment" runat="server" TextMode="MultiLine" Rows="4" /></p>
<p><asp:Button ID="btnSaveCorrect" runat="server" Text="保存评阅" OnClick="btnSaveCorrect_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
