<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.DownPage" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>软件下载</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="frmDownLoad" runat="server">
<p>找不到要下载的文件，请从软件页面的下载地址进入。</p>
</form>
</body>
</html>
