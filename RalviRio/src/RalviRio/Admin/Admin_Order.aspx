<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Order" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>订单管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<p><jus:JcSpan ID="spnMenu" runat="server" Text="网站订单管理" /></p>
<jus:JcDiv ID="divList" runat="server" Visible="false">
    <asp:DataList ID="dlGuestBookList" runat="server">
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> | <%# Eval("Title") %> <%# Eval("PosterName") %> (<%# Eval("Mail") %> <%# Eval("QQ") %>) <%# Eval("AddTime") %> IP:<%# Eval("PosterIP") %><br />
            <%# Eval("Content") %><br />
            <%# Eval("CompanyName") %> <%# Eval("Telphone") %> <%# Eval("Fex") %> <%# Eval("Address") %> <%# Eval("PostCode") %>
            <a href="?type=del&amp;GuestBookID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="PageButton" runat="server" /></p>
    <p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList> <asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</jus:JcDiv>
</form>
</body>
</html>
