<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.VoteResult" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>投票结果</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server"></form>
<Just:JcVoteInfo runat="server"><h2>{JustTag:投票标题}</h2>
<ul>{JustList:投票结果}<li>{JustTag:选项标题}：{JustTag:选项票数} 票</li>{/JustList:投票结果}</ul>
<p>总票数：{JustTag:总票数}</p></Just:JcVoteInfo>
</body>
</html>
