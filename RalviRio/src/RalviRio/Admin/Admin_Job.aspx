<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Job" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.Tree" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>职位管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_Job.aspx">职位管理</a> | <a href="Admin_Job.aspx?type=add">发布职位</a> | <a href="Admin_MemberJob.aspx">应聘记录</a></p>
<h2><jus:JcSpan ID="spnCurrMenu" runat="server" /></h2>
<asp:Panel ID="pnlManage" runat="server" Visible="false">
<p>类别：<jus:JcTree ID="treeSearchClass" runat="server" TreeMode="Select" DefaultText="所有类别" DefaultValue="" />
关键字：<asp:TextBox ID="tboxKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlJobList" runat="server">
<HeaderTemplate>选择 | 编号 | 职位 | 类别 | 工作地点 | 待遇 | 应聘人数 | 发布时间 | 操作</HeaderTemplate>
<ItemTemplate><input type="checkbox" name="IDList" value="<%# Eval("ID") %>" /> | <%# Eval("ID") %> | <%# Eval("JobName") %> | <%# Eval("ClassName") %> | <%# Eval("WorkPlace") %> | <%# Eval("Emolument") %> | <%# Eval("MemberJobSum") %> | <%# Eval("AddTime") %> |
<a href="Admin_Job.aspx?type=edit&amp;jobid=<%# Eval("ID") %>">修改</a> <a href="Admin_Job.aspx?type=del&amp;JobID=<%# Eval("ID") %>" onclick="return confirm('确定删除?')">删除</a></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
<p><asp:DropDownList ID="ddlBatchType" runat="server"><asp:ListItem>批量删除</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlInfo" runat="server" Visible="false">
<input type="hidden" id="txtJobID" runat="server" />
<p>职位类别：<jus:JcTree ID="treeJobClass" runat="server" TreeMode="Select" DefaultText="请选择类别" DefaultValue="0" /></p>
<p>职位名称：<jus:JcTextBox ID="txtJobName" runat="server" Must="true" ErrMsg="请输入职位名称" /></p>
<p>职位描述：<jus:JcTextBox ID="txtJobDescription" runat="server" TextMode="MultiLine" /></p>
<p>职位要求：<jus:JcTextBox ID="txtJobRequire" runat="server" TextMode="MultiLine" /></p>
<p>工作地点：<jus:JcTextBox ID="txtWorkPlace" runat="server" /> 待遇：<jus:JcTextBox ID="txtEmolument" runat="server" /></p>
<p>招聘时间：<jus:JcDateSelector ID="jdsBeginTime" runat="server" /> 至 <jus:JcDateSelector ID="jdsEndTime" runat="server" /></p>
<p><jus:JcButton ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
