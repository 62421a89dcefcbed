<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.UserHead" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>选择头像</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 从表单打开时把选中的头像地址写回表单(window.opener.HeadTarget)
function SelectHead(sPath) {
    if (window.opener && window.opener.HeadTarget) {
        window.opener.HeadTarget.value = sPath;
        window.close();
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:DataList ID="dlHeadList" runat="server" RepeatColumns="5" RepeatDirection="Horizontal">
    <ItemTemplate>
        <img src="../skin/just/head/<%# Eval("Head") %>.gif" alt="<%# Eval("Head") %>" style="cursor:pointer;" onclick="SelectHead('skin/just/head/<%# Eval("Head") %>.gif');" />
    </ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
