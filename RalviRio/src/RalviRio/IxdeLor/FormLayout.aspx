<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.FormLayout" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>追加表单项</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 把勾选的表单项记入 hidLayout: |项1|项2|
function SelectLayout(box) {
    var hid = document.getElementById('hidLayout');
    hid.value = hid.value.replace('|' + box.value + '|', '|');
    if (box.checked) hid.value = (hid.value == '' ? '|' : hid.value) + box.value + '|';
}
</script>
</head>
<body>
<form id="form1" runat="server">
<p>未显示的表单项：<asp:Label ID="lblCount" runat="server" /> 个</p>
<asp:DataList ID="dlLayout" runat="server">
<ItemTemplate>
<label><input type="checkbox" value="<%# Eval("TagName") %>" onclick="SelectLayout(this)" /> <%# Eval("Description") %></label>
</ItemTemplate>
</asp:DataList>
<input type="hidden" id="hidLayout" runat="server" />
<asp:Button ID="btnMore" runat="server" Text="追加表单" OnClick="btnMore_Click" />
</form>
</body>
</html>
