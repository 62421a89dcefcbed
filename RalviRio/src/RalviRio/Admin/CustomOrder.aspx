<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_CustomOrder" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>预订管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<p><jus:JcSpan ID="spnMenu" runat="server" /></p>
<jus:JcDiv ID="divList" runat="server">
    <asp:DataList ID="dlCustomOrder" runat="server">
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> | <%# Eval("OrderProduct") %> | <%# Eval("OrderUser") %> <%# Eval("LinkPhone") %> <%# Eval("LinkMobile") %> <%# Eval("Email") %> <%# Eval("QQ") %> | <%# Eval("AddTime") %><br />
            <%# GetCoustomContent(Convert.ToString(Eval("CustomFieldKeys")), Convert.ToString(Eval("CustomFieldValues"))) %>
            <a href="?type=<%# Request.QueryString["type"] %>&amp;oper=del&amp;OrderID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="PageButton" runat="server" /></p>
    <p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList> <asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</jus:JcDiv>
</form>
</body>
</html>
