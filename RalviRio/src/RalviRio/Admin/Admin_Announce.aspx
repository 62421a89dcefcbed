<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Announce" ValidateRequest="false" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.FCKeditor" TagPrefix="fck" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>公告管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<p><jus:JcSpan ID="spnMenu" runat="server" Text="网站公告管理" /> <a href="?type=add">添加公告</a> <a href="?">公告列表</a></p>
<jus:JcDiv ID="divList" runat="server">
    <asp:DataList ID="dlAnnounceList" runat="server">
        <HeaderTemplate>选择 | ID | 标题 | 添加人 | 时间 | 操作</HeaderTemplate>
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> | <span style="color:<%# Eval("TitleColor") %>"><%# Eval("Title") %></span> | <%# Eval("Adder") %> | <%# Eval("AddTime") %> |
            <a href="?type=edit&amp;AnnounceID=<%# Eval("ID") %>">修改</a>
            <a href="?type=del&amp;AnnounceID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="PageButton" runat="server" /></p>
    <p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList> <asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</jus:JcDiv>
<jus:JcDiv ID="divInfo" runat="server" Visible="false">
    <p>标题 <jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请输入标题" Width="300" /> <select id="ddlTitleColor" runat="server">
        <option value="">颜色</option><option value="red">红</option><option value="blue">蓝</option><option value="green">绿</option><option value="#ff6600">橙</option>
    </select></p>
    <p><fck:FCKeditor ID="txtContent" runat="server" /></p>
    <p><jus:JcButton ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</jus:JcDiv>
</form>
</body>
</html>
