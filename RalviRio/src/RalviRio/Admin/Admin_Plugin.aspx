<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Plugin" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>插件管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<h1>插件管理</h1>
<div id="JustResultBox" runat="server" visible="false"></div>
<asp:DataList ID="dlPluginList" runat="server">
<HeaderTemplate>插件放在网站的 Plugin/ 目录下，每个插件一个目录，目录中有 PluginConfig.config。</HeaderTemplate>
<ItemTemplate>
<p><b><%# Eval("PluginName") %></b> 版本 <%# Eval("CurrVersion") %>，<%# Eval("ReleaseTime", "{0:yyyy-MM-dd}") %> 发布，作者 <a href="<%# Eval("AuthorUrl") %>"><%# Eval("Author") %></a><br />
<%# Eval("Description") %><br />
<%# (bool)Eval("IsInstalled") ? "已安装 <a href=\"Admin_Plugin.aspx?type=uninstall&amp;PluginPath=" + HttpUtility.UrlEncode(Eval("PluginPath").ToString()) + "\" onclick=\"return confirm('是否卸载该插件？');\">卸载</a>" : "未安装 <a href=\"Admin_Plugin.aspx?type=install&amp;PluginPath=" + HttpUtility.UrlEncode(Eval("PluginPath").ToString()) + "\">安装</a>" %></p>
</ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
