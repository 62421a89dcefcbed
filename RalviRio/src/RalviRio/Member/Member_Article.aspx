<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="RalviRio.Member.Member_Article" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.Tree" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.FCKeditor" TagPrefix="FCKeditorV2" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的文章</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../js/AdminForm.js"></script>
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Member_Article.aspx?type=add">发表文章</a> | <a href="Member_Article.aspx">我的文章</a></p>
<asp:Panel ID="pnlArticleManage" runat="server" Visible="false">
<p><asp:RadioButton ID="rdoAll" runat="server" GroupName="isChecked" Text="全部" />
<asp:RadioButton ID="rdoNotChecked" runat="server" GroupName="isChecked" Text="未审核" />
<asp:RadioButton ID="rdoChecked" runat="server" GroupName="isChecked" Text="已审核" />
<asp:Button ID="btnSearch" runat="server" Text="查询" CausesValidation="false" /></p>
<asp:DataList ID="dlArticleList" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>编号</th><th>标题</th><th>栏目</th><th>时间</th><th>审核</th><th>操作</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("ID")%></td><td><%#Eval("Title")%></td><td><%#Eval("ClassName")%></td><td><%#Eval("AddTime")%></td>
<td><%#Convert.ToInt32(Eval("IsChecked")) == 1 ? "已审核" : "未审核"%></td>
<td><a href="Member_Article.aspx?type=edit&amp;ArticleID=<%#Eval("ID")%>">修改</a>
<a href="Member_Article.aspx?type=del&amp;ArticleID=<%#Eval("ID")%>" onclick="return confirm('确定删除?')">删除</a></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbArticle" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlArticleInfo" runat="server" Visible="false">
<table>
<tr><td>栏目</td><td><jus:JcTree ID="ddlArticleClass" runat="server" /></td></tr>
<tr><td>短标题</td><td><asp:DropDownList ID="ddlShortType" runat="server"><asp:ListItem Value="">无小类</asp:ListItem><asp:ListItem>[图文]</asp:ListItem><asp:ListItem>[组图]</asp:ListItem><asp:ListItem>[推荐]</asp:ListItem></asp:DropDownList>
<jus:JcTextBox ID="txtShortTitle" runat="server" Must="true" ErrMsg="请填写短标题" />
<select id="ddlTitleColor" runat="server"><option value="">标题颜色</option><option value="#FF0000">红色</option><option value="#0000FF">蓝色</option><option value="#008000">绿色</option></select>
<select id="ddlTitleFontFace" runat="server"><option value="">字形</option><option value="b">粗体</option><option value="i">斜体</option></select></td></tr>
<tr><td>完整标题</td><td><jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请填写完整标题" Width="400px" /></td></tr>
<tr><td>副标题</td><td><jus:JcTextBox ID="txtSecondTitle" runat="server" Width="400px" /></td></tr>
<tr><td>作者</td><td><jus:JcTextBox ID="txtAuthor" runat="server" /> 来源 <jus:JcTextBox ID="txtComefrom" runat="server" /></td></tr>
<tr><td>关键字</td><td><jus:JcTextBox ID="txtKeyword" runat="server" /></td></tr>
<tr><td>缩略图</td><td><jus:JcTextBox ID="txtMiniPicture" runat="server" /></td></tr>
<tr><td>外部链接</td><td><asp:CheckBox ID="ckbIsExternal" runat="server" Text="外部链接文章" /> <jus:JcTextBox ID="txtHtmlPath" runat="server" Width="300px" /></td></tr>
<tr><td>简介</td><td><jus:JcTextBox ID="txtDescription" runat="server" TextMode="MultiLine" Columns="60" /></td></tr>
<tr id="trContent" runat="server"><td>内容</td><td><FCKeditorV2:FCKeditor ID="txtContent" runat="server" /></td></tr>
<tr><td>分页</td><td><asp:DropDownList ID="ddlPageSplitType" runat="server"><asp:ListItem Value="0">不分页</asp:ListItem><asp:ListItem Value="1">自动分页</asp:ListItem></asp:DropDownList>
每页字数 <jus:JcTextBox ID="txtPageSize" runat="server" Type="Numeric" Text="0" Columns="6" /></td></tr>
</table>
<jus:JcButton ID="btnSaveArticle" runat="server" Text="保存文章" OnClick="btnSaveArticle_Click" />
</asp:Panel>
</form>
</body>
</html>
