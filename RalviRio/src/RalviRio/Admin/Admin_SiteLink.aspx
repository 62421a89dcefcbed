<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_SiteLink" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>友情链接管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<p><a href="?type=add">添加友情链接</a> <a href="?">友情链接列表</a></p>
<asp:Panel ID="pnlLinkManage" runat="server" Visible="false">
    <asp:DataList ID="dlLinkList" runat="server">
        <HeaderTemplate>ID | 网站名称 | 地址 | 类型 | 排序 | 审核 | 操作</HeaderTemplate>
        <ItemTemplate>
            <%# Eval("ID") %> | <%# Eval("SiteName") %> | <a href="<%# Eval("SiteUrl") %>" target="_blank"><%# Eval("SiteUrl") %></a> | <%# GetTypeName(Convert.ToInt32(Eval("LinkType"))) %> | <%# Eval("SortNum") %> |
            <input type="checkbox" onclick="JcSiteLinkRecord.CheckSiteLink(<%# Eval("ID") %>, this.checked ? 1 : 0)" <%# Convert.ToInt32(Eval("IsChecked")) == 1 ? "checked=\"checked\"" : "" %> /> |
            <a href="?type=edit&amp;LinkID=<%# Eval("ID") %>">修改</a>
            <a href="?type=del&amp;LinkID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="pbLink" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="pnlLinkInfo" runat="server" Visible="false">
    <table>
        <tr><td>网站名称</td><td><jus:JcTextBox ID="txtSiteName" runat="server" Must="true" ErrMsg="请输入网站名称" /></td></tr>
        <tr><td>网站地址</td><td><jus:JcTextBox ID="txtSiteUrl" runat="server" Must="true" ErrMsg="请输入网站地址" Text="http://" Width="300" /></td></tr>
        <tr><td>网站说明</td><td><jus:JcTextBox ID="txtDescription" runat="server" Width="300" /></td></tr>
        <tr><td>链接类型</td><td><asp:DropDownList ID="ddlLinkType" runat="server"><asp:ListItem Value="0">文字链接</asp:ListItem><asp:ListItem Value="1">图片链接</asp:ListItem><asp:ListItem Value="2">合作伙伴</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>Logo地址</td><td><jus:JcTextBox ID="txtLogoPath" runat="server" Width="300" /></td></tr>
        <tr><td>排序</td><td><jus:JcTextBox ID="txtSortNum" runat="server" Text="0" Type="Numeric" ErrMsg="排序须为数字" /></td></tr>
        <tr><td>审核</td><td><asp:CheckBox ID="ckbIsChecked" runat="server" Text="已审核" Checked="true" /></td></tr>
    </table>
    <p><jus:JcButton ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
