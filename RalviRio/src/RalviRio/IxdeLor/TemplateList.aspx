<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.TemplateList" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>模板文件</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 选中的模板(相对 Template/ 的路径)填入打开本窗口的页面中 templateTarget 指定的文本框
function OpenFile(sPath) {
    if (window.opener && window.opener.templateTarget) {
        window.opener.document.getElementById(window.opener.templateTarget).value = sPath;
        window.close();
    } else {
        window.open('../Template/' + sPath);
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<p><jc:JcSpan ID="spnFileManageTitle" runat="server" /> <jc:JcSpan ID="spnParent" runat="server" /></p>
<asp:DataList ID="dlFileList" runat="server">
<ItemTemplate><%# GetFileIcon(Eval("FileExt").ToString(), Eval("FileName").ToString(), Eval("RelativePath").ToString()) %> <%# Eval("FileExt").ToString() == "dir" ? "" : Eval("FileSize") + " KB" %></ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
