<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Member" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>会员管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_Member.aspx">会员列表</a> | <a href="Admin_Member.aspx?type=add">添加会员</a></p>
<h2><jus:JcSpan ID="spnCurrMenu" runat="server" /></h2>
<asp:Panel ID="pnlManage" runat="server" Visible="false">
<p>部门：<asp:DropDownList ID="ddlSearchMemberGroup" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">所有部门</asp:ListItem></asp:DropDownList>
用户名：<asp:TextBox ID="tboxSearchMemberID" runat="server" />
姓名：<asp:TextBox ID="tboxSearchRealName" runat="server" />
注册时间：<jus:JcDateSelector ID="jdsSearchBeginTime" runat="server" /> 至 <jus:JcDateSelector ID="jdsSearchEndTime" runat="server" />
<asp:DropDownList ID="ddlSearchIsLocked" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="true">已锁定</asp:ListItem><asp:ListItem Value="false">未锁定</asp:ListItem></asp:DropDownList>
<jus:JcButton ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlMemberList" runat="server" RepeatLayout="Table">
<HeaderTemplate>编号 | 用户名 | 姓名 | 部门 | 注册时间 | 状态 | 操作</HeaderTemplate>
<ItemTemplate><%# Eval("ID") %> | <%# Eval("MemberID") %> | <%# Eval("RealName") %> | <%# Eval("GroupName") %> | <%# Eval("RegTime") %> |
<%# Convert.ToInt32(Eval("IsLocked")) == 1 ? "已锁定 <a href=\"javascript:\" onclick=\"JcMemberRecord.LockMember(" + Eval("ID") + ",0,function(){location.reload();})\">解锁</a>" : "正常 <a href=\"javascript:\" onclick=\"JcMemberRecord.LockMember(" + Eval("ID") + ",1,function(){location.reload();})\">锁定</a>" %> |
<a href="Admin_Member.aspx?type=edit&amp;ID=<%# Eval("ID") %>">修改</a> <a href="Admin_Member.aspx?cmd=del&amp;id=<%# Eval("ID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlMemberInfo" runat="server" Visible="false">
<input type="hidden" id="txtEditID" runat="server" />
<p>部门：<asp:DropDownList ID="ddlMemberGroup" runat="server" DataTextField="GroupName" DataValueField="ID" /></p>
<p>用户名：<jus:JcTextBox ID="txtMemberID" runat="server" Must="true" ErrMsg="请输入用户名" />
<input type="button" value="检查用户名" onclick="alert(JcMemberRecord.CheckMemberID(document.getElementById('<%= txtMemberID.ClientID %>').value).value ? '可以使用' : '已经被注册了')" /></p>
<div id="divRegPass" runat="server" visible="false">密码：<jus:JcTextBox ID="txtPassword" runat="server" TextMode="Password" Must="true" ErrMsg="请输入密码" /></div>
<div id="divEditPass" runat="server" visible="false">新会员密码：<jus:JcTextBox ID="txtEditPass" runat="server" TextMode="Password" /> 新管理密码：<jus:JcTextBox ID="txtEditAdminPass" runat="server" TextMode="Password" />（不修改请留空）</div>
<p>邮箱：<jus:JcTextBox ID="txtMail" runat="server" Type="Email" ErrMsg="邮箱格式不正确" /></p>
<p>密码问题：<jus:JcTextBox ID="txtPassQuestion" runat="server" /> 答案：<jus:JcTextBox ID="txtPassAnswer" runat="server" /></p>
<p>姓名：<jus:JcTextBox ID="txtRealName" runat="server" />
<asp:RadioButton ID="rdbBoy" runat="server" GroupName="sex" Text="男" Checked="true" /><asp:RadioButton ID="rdbGirl" runat="server" GroupName="sex" Text="女" /></p>
<p>主页：<jus:JcTextBox ID="txtHomeWeb" runat="server" /> QQ：<jus:JcTextBox ID="txtQQ" runat="server" /> MSN：<jus:JcTextBox ID="txtMSN" runat="server" /></p>
<p>电话：<jus:JcTextBox ID="txtTel" runat="server" /> 手机：<jus:JcTextBox ID="txtMobile" runat="server" /> 地址：<jus:JcTextBox ID="txtAddress" runat="server" /></p>
<p>头像：<jus:JcTextBox ID="txtHead" runat="server" /> 宽：<jus:JcTextBox ID="txtHeadWidth" runat="server" /> 高：<jus:JcTextBox ID="txtHeadHeight" runat="server" /></p>
<p>简介：<jus:JcTextBox ID="txtInfo" runat="server" TextMode="MultiLine" /></p>
<p>积分：<jus:JcTextBox ID="txtCent" runat="server" Type="Numeric" Text="0" ErrMsg="请输入数字" /> 金币：<jus:JcTextBox ID="txtMoney" runat="server" Text="0" />
<asp:CheckBox ID="ckbIsLocked" runat="server" Text="锁定" /></p>
<p>登录次数：<jus:JcSpan ID="spnLoginTimes" runat="server" /> 最后登录IP：<jus:JcSpan ID="spnLastLoginIP" runat="server" />
最后登录时间：<jus:JcSpan ID="spnLastLoginTime" runat="server" /> 注册时间：<jus:JcSpan ID="spnRegTime" runat="server" /></p>
<p><jus:JcButton ID="btnMemberInfo" runat="server" Text="保存" OnClick="btnMemberInfo_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
