<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.member.Member_PayCenter" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=gb2312" />
<title>我的账户</title>
<link href="../skin/just/css/main.css" rel="stylesheet" type="text/css" />
</head>
<body>
<div id="JustResultBox" runat="server" visible="false"></div>
<form id="form1" runat="server">
<p><a href="Member_PayCenter.aspx">购物车</a> | <a href="Member_PayCenter.aspx?type=PayLog">支付记录</a></p>
<asp:Panel ID="pnlPayCart" runat="server" Visible="false">
<asp:DataList ID="dlCart" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>编号</th><th>商品</th><th>单价</th><th>数量</th><th>操作</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("ID")%><input type="hidden" name="txtProductID" value="<%#Eval("ID")%>" /></td><td><%#Eval("ProductName")%></td><td><%#Eval("NewPrice")%></td>
<td><input type="text" name="txtProductNum" value="<%#Eval("ProductNum")%>" size="4"<%#Convert.ToInt32(Eval("IsOnly")) == 1 ? " readonly=\"readonly\"" : ""%> /></td>
<td><a href="Member_PayCenter.aspx?type=delCartProduct&amp;CartProductID=<%#Eval("ID")%>">移除</a></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<asp:Button ID="btnPay" runat="server" Text="付款" OnClick="btnPay_Click" />
<asp:Button ID="btnClearCart" runat="server" Text="清空购物车" OnClick="btnClearCart_Click" OnClientClick="return confirm('确定清空购物车?')" />
</asp:Panel>
<asp:Panel ID="pnlPayLog" runat="server" Visible="false">
<asp:DataList ID="dlPayHistory" runat="server" Width="100%">
<HeaderTemplate><table width="100%"><tr><th>编号</th><th>商品</th><th>单价</th><th>数量</th><th>时间</th><th>状态</th></tr></HeaderTemplate>
<ItemTemplate><tr><td><%#Eval("ID")%></td><td><%#Eval("ProductName")%></td><td><%#Eval("NewPrice")%></td><td><%#Eval("ProductNum")%></td><td><%#Eval("AddTime")%></td>
<td><%#Convert.ToInt32(Eval("Status")) == -1 ? "购物车中" : Convert.ToInt32(Eval("Status")) == 0 ? "已付款" : "已审核"%></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="pbPayHistory" runat="server" LinkPath="Member_PayCenter.aspx?type=PayLog" />
</asp:Panel>
</form>
</body>
</html>
