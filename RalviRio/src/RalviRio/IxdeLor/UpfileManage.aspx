<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.UpfileManage" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>上传文件管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 从表单打开时把选中的文件地址写回表单,否则直接打开文件
function OpenFile(sPath) {
    if (window.opener && window.opener.UpfileTarget) {
        window.opener.UpfileTarget.value = sPath;
        window.close();
    } else {
        window.open(sPath);
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<p>[<a href="?type=image">图片</a>] [<a href="?type=file">文件</a>] [<a href="?type=flash">Flash</a>] [<a href="?type=media">媒体</a>]</p>
<table>
    <tr><td><jus:JcSpan ID="spnFileManageTitle" runat="server" /> <jus:JcSpan ID="spnParent" runat="server" /></td>
        <td id="divViewMode" runat="server"></td></tr>
</table>
<asp:DataList ID="dlFileList" runat="server">
    <HeaderTemplate>文件名 | 大小(K) | 上传时间 | 操作</HeaderTemplate>
    <ItemTemplate>
        <%# GetFileIcon(Convert.ToString(Eval("FileExt")), Convert.ToString(Eval("FileName")), Convert.ToString(Eval("RelativePath"))) %> |
        <%# Eval("FileSize") %> | <%# Eval("UploadTime") %> |
        <asp:LinkButton ID="btnDel" runat="server" Text="删除" CommandName='<%# Eval("FileExt") %>' CommandArgument='<%# Eval("RelativePath") %>' OnCommand="btnDel_Command" OnClientClick="return confirm('确定删除吗？');" />
    </ItemTemplate>
</asp:DataList>
<asp:DataList ID="dlFileList2" runat="server" RepeatColumns="5" RepeatDirection="Horizontal">
    <ItemTemplate>
        <%# GetFileMiniImage(Convert.ToString(Eval("FileExt")), Convert.ToString(Eval("FileName")), Convert.ToString(Eval("RelativePath"))) %><br />
        <%# Eval("FileName") %>
        <asp:LinkButton ID="btnDel" runat="server" Text="删除" CommandName='<%# Eval("FileExt") %>' CommandArgument='<%# Eval("RelativePath") %>' OnCommand="btnDel_Command" OnClientClick="return confirm('确定删除吗？');" />
    </ItemTemplate>
</asp:DataList>
<p>上传文件 <asp:FileUpload ID="FileUpload1" runat="server" /> <asp:Button ID="btnUploadNew" runat="server" Text="上传" OnClick="btnUploadNew_Click" /></p>
<p>新建目录 <asp:TextBox ID="txtNewFolderName" runat="server" /> <asp:Button ID="btnCreateNewFolder" runat="server" Text="创建" OnClick="btnCreateNewFolder_Click" /></p>
</form>
</body>
</html>
