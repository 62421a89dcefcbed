<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Comment" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>评论管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<asp:Panel ID="pnlLinkManage" runat="server">
    <asp:DataList ID="dlCommentList" runat="server">
        <HeaderTemplate>选择 | ID | 内容 | 发表人 | IP | 时间</HeaderTemplate>
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> | <%# Server.HtmlEncode(Convert.ToString(Eval("Content"))) %> | <%# Eval("Adder") %> | <%# Eval("PosterIP") %> | <%# Eval("AddTime") %>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="pbComment" runat="server" /></p>
    <p><asp:Button ID="btnDelete" runat="server" Text="删除所选" OnClick="btnDelete_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
