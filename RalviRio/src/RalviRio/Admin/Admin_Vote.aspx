<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Vote" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>投票管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../js/AdminForm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<p><a href="?type=add">添加投票</a> <a href="?">投票列表</a></p>
<asp:Panel ID="pnlVoteManage" runat="server" Visible="false">
    <asp:DataList ID="dlVoteThemeList" runat="server">
        <HeaderTemplate>ID | 投票主题 | 截止时间 | 当前投票 | 操作</HeaderTemplate>
        <ItemTemplate>
            <%# Eval("ID") %> | <%# Eval("Title") %> | <%# Eval("EndTime") %> | <%# Convert.ToInt32(Eval("IsCurrent")) == 1 ? "当前投票" : "" %> |
            <a href="?type=set&amp;ThemeID=<%# Eval("ID") %>">设为当前投票</a>
            <a href="?type=edit&amp;ThemeID=<%# Eval("ID") %>">修改</a>
            <a href="?type=del&amp;ThemeID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="pbVoteTheme" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="pnlVoteInfo" runat="server" Visible="false">
    <p>投票主题 <jus:JcTextBox ID="txtVoteTheme" runat="server" Must="true" ErrMsg="请输入投票主题" Width="300" /></p>
    <p>投票方式 <asp:DropDownList ID="ddlVoteType" runat="server"><asp:ListItem Value="0">单选</asp:ListItem><asp:ListItem Value="1">多选</asp:ListItem></asp:DropDownList>
        限制 <asp:DropDownList ID="ddlLimitType" runat="server"><asp:ListItem Value="0">不限制</asp:ListItem><asp:ListItem Value="1">每人只能投一次</asp:ListItem></asp:DropDownList>
        截止时间 <jus:JcDateSelector ID="jdsEndTime" runat="server" DateStyle="yyyy-MM-dd" /></p>
    <div id="divOptions" runat="server"><%=m_sOptionList %><div><div class="SingleModule"><input type="text" name="newOption" /> <input type="button" value="增加选项" onclick="AddOption(this.parentNode.parentNode)" /></div></div></div>
    <p><jus:JcButton ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
