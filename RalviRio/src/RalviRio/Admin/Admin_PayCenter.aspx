<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_PayCenter" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>支付中心</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Admin_PayCenter.aspx">支付记录</a> | <a href="Admin_PayCenter.aspx?type=prepaid">会员充值</a></p>
<asp:Panel ID="pnlPayLog" runat="server" Visible="false">
<p>模块：<asp:DropDownList ID="ddlModuleID" runat="server" AppendDataBoundItems="true" DataTextField="ModuleName" DataValueField="ModuleID"><asp:ListItem Value="-1">所有模块</asp:ListItem></asp:DropDownList>
产品：<asp:TextBox ID="txtSearchProductName" runat="server" /> 会员：<asp:TextBox ID="txtSearchAdder" runat="server" />（多个以逗号隔开）</p>
<p>时间：<jus:JcDateSelector ID="jdsSearchBeginTime" runat="server" /> 至 <jus:JcDateSelector ID="jdsSearchEndTime" runat="server" />
价格：<jus:JcMoneyBox ID="txtMinNewMoney" runat="server" /> 至 <jus:JcMoneyBox ID="txtMaxNewMoney" runat="server" /></p>
<p><asp:RadioButton ID="rdoAll" runat="server" GroupName="status" Text="全部" /> <asp:RadioButton ID="rdoNotChecked" runat="server" GroupName="status" Text="未审核" />
<asp:RadioButton ID="rdoChecked" runat="server" GroupName="status" Text="已审核" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
<asp:DataList ID="dlPayHistory" runat="server">
<HeaderTemplate>选择 | 编号 | 会员 | 产品 | 数量 | 单价 | 状态 | 时间</HeaderTemplate>
<ItemTemplate><input type="checkbox" name="IDList" value="<%# Eval("ID") %>" /> | <%# Eval("ID") %> | <%# Eval("MemberID") %> | <%# Eval("ProductName") %> | <%# Eval("ProductNum") %> | <%# Eval("NewPrice") %> |
<%# Convert.ToInt32(Eval("Status")) == 1 ? "已审核" : "未审核" %> | <%# Eval("AddTime") %></ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbPayHistory" runat="server" />
<p><select name="ddlBatchType"><option>审核所选</option><option>取消审核</option><option>退款</option><option>批量删除</option></select>
<asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" /></p>
</asp:Panel>
<asp:Panel ID="pnlPrepaid" runat="server" Visible="false">
<p>会员：<jus:JcTextBox ID="txtMemberID" runat="server" Must="true" ErrMsg="请输入会员" /></p>
<p>金额：<jus:JcTextBox ID="txtPrepaidMoney" runat="server" Must="true" ErrMsg="请输入金额" /></p>
<p><asp:Button ID="btnPrepaid" runat="server" Text="充值" OnClick="btnPrepaid_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
