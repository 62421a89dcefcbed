<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_MemberGroup" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>部门管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">function $(id) { return document.getElementById(id); }</script>
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="frmMemberGroup" runat="server">
<p><a href="Admin_MemberGroup.aspx">部门列表</a> | <a href="Admin_MemberGroup.aspx?type=add">添加部门</a></p>
<h2><jus:JcSpan ID="spnCurrMenu" runat="server" /></h2>
<asp:Panel ID="pnlManage" runat="server" Visible="false">
<asp:DataList ID="dlGroupList" runat="server">
<HeaderTemplate>编号 | 部门名称 | 描述 | 级别 | 管理员组 | 状态 | 操作</HeaderTemplate>
<ItemTemplate><%# Eval("ID") %> | <%# Eval("GroupName") %> | <%# Eval("Description") %> | <%# Eval("PowerLevel") %> |
<%# Convert.ToInt32(Eval("IsAdminGroup")) == 1 ? "是" : "否" %> |
<%# Convert.ToInt32(Eval("IsLocked")) == 1 ? "已锁定 <a href=\"javascript:\" onclick=\"JcMemberGroupRecord.LockMemberGroup(" + Eval("ID") + ",0,function(){location.reload();})\">解锁</a>" : "正常 <a href=\"javascript:\" onclick=\"JcMemberGroupRecord.LockMemberGroup(" + Eval("ID") + ",1,function(){location.reload();})\">锁定</a>" %> |
<a href="Admin_MemberGroup.aspx?type=edit&amp;groupid=<%# Eval("ID") %>">修改</a> <a href="Admin_MemberGroup.aspx?type=del&amp;groupid=<%# Eval("ID") %>&amp;key=<%# DelKey %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
</asp:Panel>
<asp:Panel ID="pnlInfo" runat="server" Visible="false">
<p>部门名称：<asp:TextBox ID="txtGroupName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtGroupName" ErrorMessage="请输入部门名称" EnableClientScript="false" /></p>
<p>部门描述：<asp:TextBox ID="txtDescription" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDescription" ErrorMessage="请输入部门描述" EnableClientScript="false" /></p>
<p>部门级别：<asp:TextBox ID="txtPowerLevel" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtPowerLevel" ErrorMessage="请输入部门级别" EnableClientScript="false" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtPowerLevel" ValidationExpression="\d+" ErrorMessage="级别必须是数字" EnableClientScript="false" /></p>
<p><asp:CheckBox ID="ckbIsLocked" runat="server" Text="锁定" /> <asp:CheckBox ID="ckbIsReg" runat="server" Text="注册会员默认部门" />
<asp:CheckBox ID="ckbIsAdminGroup" runat="server" Text="管理员组" /> <asp:CheckBox ID="ckbIsHaveMaster" runat="server" Text="设置组长" />
组长：<asp:TextBox ID="txtGroupMaster" runat="server" /></p>
<h3>会员权限</h3>
<div id="divMemberBasePower" runat="server"></div>
<h3>管理权限</h3>
<div id="divAdminBasePower" runat="server"></div>
<h3>频道权限</h3>
<div id="divAdminChannelPower" runat="server"></div>
<p><jus:JcButton ID="btnSaveInfo" runat="server" Text="保存" OnClick="btnSaveInfo_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
