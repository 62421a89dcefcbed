<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_PageSetting" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jc" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>页面模板</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
function SelectTemplate(id) { window.templateTarget = id; window.open('../IxdeLor/TemplateList.aspx', 'TemplateList', 'width=600,height=450,scrollbars=yes'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h1>页面模板</h1>
<p><a href="Admin_PageSetting.aspx">页面列表</a></p>
<div id="JustResultBox" runat="server" visible="false"></div>
<asp:Panel ID="pnlPageList" runat="server">
<p><asp:Button ID="btnNewPage" runat="server" Text="添加页面" OnClick="btnNewPage_Click" /></p>
<asp:GridView ID="gvPageList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="ID" HeaderText="编号" />
<asp:BoundField DataField="Title" HeaderText="页面名称" />
<asp:BoundField DataField="FileName" HeaderText="文件名" />
<asp:BoundField DataField="TemplatePath" HeaderText="模板" />
<asp:TemplateField HeaderText="操作"><ItemTemplate>
<a href="Admin_PageSetting.aspx?type=edit&amp;PageID=<%# Eval("ID") %>">修改</a>
<a href="Admin_PageSetting.aspx?type=install&amp;PageID=<%# Eval("ID") %>">重新安装</a>
<a href="Admin_PageSetting.aspx?type=del&amp;PageID=<%# Eval("ID") %>" onclick="return confirm('是否删除该页面设置？');">删除</a>
</ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</asp:Panel>
<asp:Panel ID="pnlPageInfo" runat="server" Visible="false">
<table>
<tr><td>页面名称</td><td><jc:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请填写页面名称" /></td></tr>
<tr><td>文件名</td><td><jc:JcTextBox ID="txtFileName" runat="server" Must="true" ErrMsg="请填写文件名" /> （小写，如 about.aspx）</td></tr>
<tr><td>模板</td><td><jc:JcTextBox ID="txtTemplatePath" runat="server" Must="true" ErrMsg="请选择模板" /> <input type="button" value="选择" onclick="SelectTemplate('txtTemplatePath')" /></td></tr>
<tr><td>缓存时间(分钟)</td><td><jc:JcTextBox ID="txtCacheTimeSpan" runat="server" Text="0" Must="true" Type="Numeric" ErrMsg="请填写整数" /></td></tr>
<tr><td>说明</td><td><jc:JcTextBox ID="txtDescription" runat="server" /></td></tr>
</table>
<p><jc:JcButton ID="btnSave" runat="server" Text="保存并安装页面" OnClick="btnSave_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
