<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Special" ValidateRequest="false" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.FCKeditor" TagPrefix="fck" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>专题管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<asp:Panel ID="pnlSpecialList" runat="server" Visible="false">
    <p><a href="?ModuleID=<%=iModuleID %>&amp;type=add">添加<%=sModuleName %>专题</a>
        <asp:TextBox ID="txtSearchKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
    <asp:DataList ID="dlSpecialList" runat="server">
        <HeaderTemplate>选择 | ID | 专题名称 | 目录名 | 开始 | 结束 | 添加人 | 操作</HeaderTemplate>
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> | <%# Eval("Title") %> | <%# Eval("SpaceName") %> | <%# Eval("BeginTime") %> | <%# Eval("EndTime") %> | <%# Eval("Adder") %> |
            <a href="?ModuleID=<%=iModuleID %>&amp;type=edit&amp;SpecialID=<%# Eval("ID") %>">修改</a>
            <a href="?ModuleID=<%=iModuleID %>&amp;type=del&amp;SpecialID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="pbSpecial" runat="server" /></p>
    <p><select name="ddlBatchType"><option>批量删除</option></select> <asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlSpecialInfo" runat="server" Visible="false">
    <table>
        <tr><td>专题名称</td><td><jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请输入专题名称" Width="300" /></td></tr>
        <tr><td>目录名</td><td><jus:JcTextBox ID="txtSpaceName" runat="server" /></td></tr>
        <tr><td>专题图片</td><td><jus:JcTextBox ID="txtLogoPath" runat="server" Width="300" /></td></tr>
        <tr><td>包含内容ID</td><td><jus:JcTextBox ID="txtCollectionList" runat="server" Width="300" /></td></tr>
        <tr><td>开始时间</td><td><jus:JcDateSelector ID="jdsBeginTime" runat="server" DateStyle="yyyy-MM-dd" /></td></tr>
        <tr><td>结束时间</td><td><jus:JcDateSelector ID="jdsEndTime" runat="server" DateStyle="yyyy-MM-dd" /></td></tr>
        <tr><td>专题介绍</td><td><fck:FCKeditor ID="txtContent" runat="server" /></td></tr>
    </table>
    <p><jus:JcButton ID="btnSaveSpecial" runat="server" Text="保存" OnClick="btnSaveSpecial_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
