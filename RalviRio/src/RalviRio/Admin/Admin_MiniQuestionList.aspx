<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_MiniQustionList" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>选择题目</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function PickQuestion(id) {
    var box = window.opener ? window.opener.document.getElementById('txtQuestions') : null;
    if (box == null) return;
    var ids = box.value.length > 0 ? box.value.split(',') : [];
    for (var i = 0; i < ids.length; i++) if (ids[i] == id) return;
    ids.push(id);
    box.value = ids.join(',');
}
</script>
</head>
<body>
<form id="form1" runat="server">
<p>题型：<asp:DropDownList ID="ddlSearchClass" runat="server"><asp:ListItem Value="-1">所有题型</asp:ListItem><asp:ListItem Value="0">单选题</asp:ListItem><asp:ListItem Value="1">多选题</asp:ListItem><asp:ListItem Value="2">填空题</asp:ListItem><asp:ListItem Value="3">判断题</asp:ListItem><asp:ListItem Value="4">问答题</asp:ListItem><asp:ListItem Value="5">看图作答</asp:ListItem></asp:DropDownList>
关键字：<asp:TextBox ID="tboxKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlQuestionList" runat="server">
<ItemTemplate><a href="javascript:" onclick="PickQuestion(<%# Eval("ID") %>)">选择</a> | <%# Eval("ID") %> | <%# Eval("Title") %> | <%# GetClassName(Convert.ToInt32(Eval("QuestionClass"))) %> | <%# Eval("DefineCent") %>分</ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
</form>
</body>
</html>
