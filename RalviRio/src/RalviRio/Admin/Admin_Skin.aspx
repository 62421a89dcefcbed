<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Skin" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>风格管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
<h1>风格管理</h1>
<div id="JustResultBox" runat="server" visible="false"></div>
<asp:Panel ID="pnlSkinList" runat="server" Visible="false">
<asp:DataList ID="dlSkinList" runat="server">
<ItemTemplate>
<p><b><%# Eval("SkinName") %></b> (<%# Eval("SkinSpaceName") %>) 版本 <%# Eval("CurrVersion") %>，<%# Eval("ReleaseTime", "{0:yyyy-MM-dd}") %> 发布，作者 <a href="<%# Eval("AuthorUrl") %>"><%# Eval("Author") %></a><br />
<%# Eval("Description") %><br />
<a href="Admin_Skin.aspx?type=setSkin&amp;SkinSpaceName=<%# HttpUtility.UrlEncode(Eval("SkinSpaceName").ToString()) %>" onclick="return confirm('安装该风格将重新生成它的页面，是否继续？');">安装并设为当前风格</a></p>
</ItemTemplate>
</asp:DataList>
</asp:Panel>
</form>
</body>
</html>
