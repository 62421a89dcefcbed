<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Admin_Class" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.Tree" TagPrefix="jc" %>
<script runat="server">
    // 栏目列表中每个栏目的修改、删除链接由内核的 JcClassTree 生成
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        if (pnlClassManage.Visible) new Just.CmsKenel.JcClassTree(tvClass, ChannelID).BuildTree();
    }
</script>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>栏目管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="frmClass" runat="server">
<h1><%= sChannelName %> - <%= sChannelItemName %>栏目管理</h1>
<p><a href="Admin_Class.aspx?channelid=<%= ChannelID %>">栏目列表</a> | <a href="Admin_Class.aspx?channelid=<%= ChannelID %>&amp;type=add">添加栏目</a></p>
<div id="JustResultBox" runat="server" visible="false"></div>
<asp:Panel ID="pnlClassManage" runat="server" Visible="false">
<asp:TreeView ID="tvClass" runat="server" EnableViewState="false" />
<p>栏目结构：<jc:JcTree ID="treeClassList" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="pnlClassEdit" runat="server" Visible="false">
<p>修改栏目：<jc:JcSpan ID="spnCurrClass" runat="server" /><asp:HiddenField ID="tboxEditClassID" runat="server" /></p>
<p>上级栏目：<jc:JcTree ID="treeEditClass" runat="server" DefaultText="作为一级栏目" DefaultValue="0" /></p>
<p>栏目名称：<asp:TextBox ID="tboxEditClassName" runat="server" /></p>
<p>排序数字：<asp:TextBox ID="tboxEditSortNum" runat="server" Columns="4" /></p>
<p><asp:Button ID="btnEdit" runat="server" Text="修改栏目" OnClick="btnEdit_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlClassAdd" runat="server" Visible="false">
<p>上级栏目：<jc:JcTree ID="treeAddClass" runat="server" DefaultText="作为一级栏目" DefaultValue="0" /></p>
<p>栏目名称：<asp:TextBox ID="tboxNewClassName" runat="server" /></p>
<p>排序数字：<asp:TextBox ID="tboxNewSortNum" runat="server" Text="0" Columns="4" /></p>
<p><asp:Button ID="btnAdd" runat="server" Text="添加栏目" OnClick="btnAdd_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
