<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.Tags" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>标签管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<h1>标签管理</h1>
<p>文章：<a href="Tags.aspx?ModuleID=0&amp;TagType=0">作者</a> <a href="Tags.aspx?ModuleID=0&amp;TagType=1">来源</a> <a href="Tags.aspx?ModuleID=0&amp;TagType=2">关键字</a> |
软件：<a href="Tags.aspx?ModuleID=1&amp;TagType=0">作者</a> <a href="Tags.aspx?ModuleID=1&amp;TagType=1">来源</a> <a href="Tags.aspx?ModuleID=1&amp;TagType=2">关键字</a> |
图片：<a href="Tags.aspx?ModuleID=2&amp;TagType=0">作者</a> <a href="Tags.aspx?ModuleID=2&amp;TagType=1">来源</a> <a href="Tags.aspx?ModuleID=2&amp;TagType=2">关键字</a></p>
<div id="JustResultBox" runat="server" visible="false"></div>
<div id="divTagInfo" runat="server">
<p><jc:JcSpan ID="spnTagMenu" runat="server" Text="添加标签" />
<jc:JcSpan ID="spnAdd" runat="server" Visible="false"><a href="Tags.aspx?ModuleID=<%= GetRequestInt("ModuleID", 0) %>&amp;TagType=<%= GetRequestInt("TagType", 0) %>">添加新标签</a></jc:JcSpan></p>
<p>标签：<jc:JcTextBox ID="txtTagValue" runat="server" Must="true" ErrMsg="请填写标签" />
排序：<jc:JcTextBox ID="txtSortNum" runat="server" Text="0" Columns="4" Must="true" Type="Numeric" ErrMsg="排序须为整数" />
<jc:JcButton ID="btnAdd" runat="server" Text="添加标签" OnClick="btnAdd_Click" /></p>
</div>
<asp:DataList ID="dlTagList" runat="server">
<ItemTemplate><%# Eval("TagValue") %> (排序 <%# Eval("SortNum") %>)
<a href="Tags.aspx?ModuleID=<%# Eval("ModuleID") %>&amp;TagType=<%# Eval("TagType") %>&amp;type=edit&amp;TagID=<%# Eval("ID") %>">修改</a>
<a href="Tags.aspx?ModuleID=<%# Eval("ModuleID") %>&amp;TagType=<%# Eval("TagType") %>&amp;type=del&amp;TagID=<%# Eval("ID") %>" onclick="return confirm('是否删除该标签？');">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbTag" runat="server" />
</form>
</body>
</html>
