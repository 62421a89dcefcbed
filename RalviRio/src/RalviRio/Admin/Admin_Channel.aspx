<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Channel1" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>频道管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function SelectTemplate(id) { window.templateTarget = id; window.open('../IxdeLor/TemplateList.aspx', 'TemplateList', 'width=600,height=450,scrollbars=yes'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h1><jc:JcSpan ID="spnMenu" runat="server" Text="频道管理" /></h1>
<p><a href="Admin_Channel.aspx">频道列表</a> | <a href="Admin_Channel.aspx?type=add">添加频道</a> |
<asp:LinkButton ID="lbtnRepair" runat="server" OnClick="lbtnRepair_Click" OnClientClick="return confirm('是否修复所有频道的菜单和布局配置？');">修复频道配置</asp:LinkButton></p>
<div id="JustResultBox" runat="server" visible="false"></div>
<jc:JcDiv ID="divList" runat="server">
<asp:Panel ID="pnlNote" runat="server" Visible="false"><p>频道已添加：请在左侧菜单中管理它的栏目和内容。</p></asp:Panel>
<asp:Panel ID="pnlChannelList" runat="server">
<asp:DataList ID="dlChannel" runat="server" OnItemCommand="dlChannel_ItemCommand" RepeatLayout="Table">
<HeaderTemplate>编号 | 频道名称 | 目录 | 模块 | 操作</HeaderTemplate>
<ItemTemplate>
<%# Eval("ID") %> | <%# Eval("Title") %> | <%# Eval("BuildCatalog") %> | <%# Eval("ModuleID").ToString() == "0" ? "文章" : Eval("ModuleID").ToString() == "1" ? "软件" : "图片" %> |
<a href="Admin_Channel.aspx?type=edit&amp;ChannelID=<%# Eval("ID") %>">修改</a>
<a href="Admin_Channel.aspx?type=update&amp;ChannelID=<%# Eval("ID") %>">重装模板</a>
<a href="Admin_Class.aspx?channelid=<%# Eval("ID") %>">栏目管理</a>
<input type="hidden" id="hidModule" runat="server" value='<%# Eval("ModuleID") %>' />
<asp:LinkButton ID="lbtnDel" runat="server" CommandName="setDel" CommandArgument='<%# Eval("ID") %>' OnClientClick="return confirm('删除频道将删除它的目录和菜单，是否继续？');">删除</asp:LinkButton>
</ItemTemplate>
</asp:DataList>
</asp:Panel>
</jc:JcDiv>
<asp:Panel ID="pnlChannelInfo" runat="server" Visible="false">
<table>
<tr><td>频道名称</td><td><jc:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请填写频道名称" /><input type="hidden" id="hidTitle" runat="server" /></td></tr>
<tr><td>频道目录</td><td><jc:JcTextBox ID="txtCatalog" runat="server" /> <input type="checkbox" id="chkRoot" runat="server" />网站根目录
<span id="DTag_ShortType" runat="server">（英文目录名，频道页面生成在该目录下）</span></td></tr>
<tr><td>模块</td><td><asp:DropDownList ID="ddlModule" runat="server"><asp:ListItem Value="0">文章</asp:ListItem><asp:ListItem Value="1">软件</asp:ListItem><asp:ListItem Value="2">图片</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>项目名称</td><td><asp:TextBox ID="txtItemName" runat="server" /><input type="hidden" id="hidItemName" runat="server" /> 单位 <asp:TextBox ID="txtItemUnit" runat="server" Columns="4" /></td></tr>
<tr><td>说明</td><td><jc:JcTextBox ID="txtDesc" runat="server" /></td></tr>
<tr><td>频道首页模板</td><td><jc:JcTextBox ID="txtIndexTemplate" runat="server" Must="true" ErrMsg="请选择模板" /> <input type="button" value="选择" onclick="SelectTemplate('txtIndexTemplate')" /></td></tr>
<tr><td>列表页模板</td><td><jc:JcTextBox ID="txtListTemplate" runat="server" Must="true" ErrMsg="请选择模板" /> <input type="button" value="选择" onclick="SelectTemplate('txtListTemplate')" /></td></tr>
<tr><td>内容页模板</td><td><jc:JcTextBox ID="txtViewTemplate" runat="server" Must="true" ErrMsg="请选择模板" /> <input type="button" value="选择" onclick="SelectTemplate('txtViewTemplate')" /></td></tr>
<tr><td>生成方式</td><td><asp:RadioButtonList ID="raHTML" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">动态页面</asp:ListItem><asp:ListItem Value="1">生成静态HTML</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>列表页目录</td><td><asp:RadioButtonList ID="raListStruct" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="" Selected="True">频道目录</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>列表页命名</td><td><asp:RadioButtonList ID="raListRule" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html/List_{Page}.html" Selected="True">html/List_{Page}.html</asp:ListItem><asp:ListItem Value="List_{Page}.html">List_{Page}.html</asp:ListItem></asp:RadioButtonList>
每页 <asp:TextBox ID="txtPageSize" runat="server" Text="20" Columns="4" /></td></tr>
<tr><td>栏目列表页命名</td><td><asp:RadioButtonList ID="raClassListRule" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html/List_{ClassID}_{Page}.html" Selected="True">html/List_{ClassID}_{Page}.html</asp:ListItem><asp:ListItem Value="List_{ClassID}_{Page}.html">List_{ClassID}_{Page}.html</asp:ListItem></asp:RadioButtonList>
每页 <asp:TextBox ID="txtClassPageSize" runat="server" Text="20" Columns="4" /></td></tr>
<tr><td>内容页目录</td><td><asp:RadioButtonList ID="raViewStrcut" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="/" Selected="True">频道目录</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>内容页命名</td><td><asp:RadioButtonList ID="raViewRule" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html/{年}{月}/{ID}.html" Selected="True">html/{年}{月}/{ID}.html</asp:ListItem><asp:ListItem Value="html/{年}{月}{日}/{ID}.html">html/{年}{月}{日}/{ID}.html</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>首页扩展名</td><td><asp:RadioButtonList ID="raExIndex" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html" Selected="True">html</asp:ListItem><asp:ListItem Value="htm">htm</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>列表页扩展名</td><td><asp:RadioButtonList ID="raExList" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html" Selected="True">html</asp:ListItem><asp:ListItem Value="htm">htm</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>内容页扩展名</td><td><asp:RadioButtonList ID="raExView" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="html" Selected="True">html</asp:ListItem><asp:ListItem Value="htm">htm</asp:ListItem></asp:RadioButtonList></td></tr>
</table>
<p><jc:JcButton ID="btnSaveChannel" runat="server" Text="保存频道" OnClick="btnSaveChannel_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
