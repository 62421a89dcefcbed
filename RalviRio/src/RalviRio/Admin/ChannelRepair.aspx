<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_ChannelRepair" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>修复频道配置</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<p><a href="ChannelRepair.aspx?action=repaire">重建所有频道的菜单、模板类型和布局配置</a></p>
<% if (Request.QueryString["action"] == "repaire") { %><p>已执行频道修复，修复中的错误记录在网站日志中。</p><% } %>
</form>
</body>
</html>
