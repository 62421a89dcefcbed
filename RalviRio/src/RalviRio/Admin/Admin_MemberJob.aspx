<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_MemberJob" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>应聘记录</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_Job.aspx">职位管理</a> | <a href="Admin_MemberJob.aspx">应聘记录</a></p>
<asp:Panel ID="pnlMailSend" runat="server" Visible="false">
<p>收件人：<jus:JcTextBox ID="txtMailReceivers" runat="server" Must="true" ErrMsg="请输入收件人" Width="400px" /></p>
<p>标题：<jus:JcTextBox ID="txtMailTitle" runat="server" Must="true" ErrMsg="请输入邮件标题" Width="400px" /></p>
<p>内容：<jus:JcTextBox ID="txtMailContent" runat="server" TextMode="MultiLine" Rows="6" Width="400px" /></p>
<p><jus:JcButton ID="btnSendMail" runat="server" Text="发送邮件" OnClick="btnSendMail_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlManage" runat="server">
<p>职位：<jus:JcTextBox ID="txtJobName" runat="server" /> 用户名：<jus:JcTextBox ID="txtMemberID" runat="server" />
部门：<asp:DropDownList ID="ddlMemberGroup" runat="server" AppendDataBoundItems="true" DataTextField="GroupName" DataValueField="ID"><asp:ListItem Value="-1">所有部门</asp:ListItem></asp:DropDownList>
性别：<asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="">不限</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></p>
<p>年龄：<jus:JcTextBox ID="txtBeginAge" runat="server" Type="Numeric" ErrMsg="请输入数字" /> 至 <jus:JcTextBox ID="txtEndAge" runat="server" Type="Numeric" ErrMsg="请输入数字" />
学历：<jus:JcTextBox ID="txtDiploma" runat="server" /> 职称：<jus:JcTextBox ID="txtProfessionalTitle" runat="server" />
期望待遇：<jus:JcTextBox ID="txtBeginAnticipantEmolument" runat="server" Type="Numeric" ErrMsg="请输入数字" /> 至 <jus:JcTextBox ID="txtEndAnticipantEmolument" runat="server" Type="Numeric" ErrMsg="请输入数字" /></p>
<p><asp:RadioButton ID="rdoAll" runat="server" GroupName="checked" Text="全部" /> <asp:RadioButton ID="rdoNotChecked" runat="server" GroupName="checked" Text="未审核" />
<asp:RadioButton ID="rdoChecked" runat="server" GroupName="checked" Text="已审核" /> <jus:JcButton ID="btnSearch" runat="server" Text="搜索" /></p>
<asp:DataList ID="dlMemberJobList" runat="server">
<HeaderTemplate>选择 | 编号 | 应聘者 | 职位 | 应聘时间 | 次数 | 状态 | 操作</HeaderTemplate>
<ItemTemplate><input type="checkbox" name="IDList" value="<%# Eval("ID") %>" /> | <%# Eval("ID") %> | <%# Eval("MemberID") %> | <%# Eval("JobName") %> | <%# Eval("AddTime") %> | <%# Eval("UpdateCount") %> |
<%# Convert.ToInt32(Eval("IsChecked")) == 1 ? "已审核" : "未审核" %> |
<a href="Admin_MemberJob.aspx?type=del&amp;MemberJobID=<%# Eval("ID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
<p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>通过审核</asp:ListItem><asp:ListItem>不录用该员工</asp:ListItem><asp:ListItem>发送邮件</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" CausesValidation="false" /></p>
</asp:Panel>
</form>
</body>
</html>
