<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.IxdeLor.MiniMemberList" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>选择会员</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript">
// 把选中的会员帐号写回表单(window.opener.MemberTarget);selectMode=multi时以逗号追加
function SelectMember(sMemberID) {
    if (window.opener && window.opener.MemberTarget) {
        var oTarget = window.opener.MemberTarget;
        if (/multi/i.test(location.search) && oTarget.value.length > 0) {
            oTarget.value += "," + sMemberID;
        } else {
            oTarget.value = sMemberID;
            window.close();
        }
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<p>部门 <asp:DropDownList ID="ddlSearchMemberGroup" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
帐号 <asp:TextBox ID="tboxSearchMemberID" runat="server" Columns="10" />
姓名 <asp:TextBox ID="tboxSearchRealName" runat="server" Columns="10" />
注册时间 <jus:JcDateSelector ID="jdsSearchBeginTime" runat="server" /> - <jus:JcDateSelector ID="jdsSearchEndTime" runat="server" />
状态 <asp:DropDownList ID="ddlSearchIsLocked" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">正常</asp:ListItem><asp:ListItem Value="1">锁定</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></p>
<asp:DataList ID="dlMemberList" runat="server">
    <HeaderTemplate>帐号 | 姓名 | 部门 | 注册时间</HeaderTemplate>
    <ItemTemplate>
        <a href="javascript:SelectMember('<%# Eval("MemberID") %>');"><%# Eval("MemberID") %></a> |
        <%# Eval("RealName") %> | <%# Eval("GroupName") %> | <%# Eval("RegTime") %>
    </ItemTemplate>
</asp:DataList>
<Just:JcCmsPageButton ID="PageButton" runat="server" />
</form>
</body>
</html>
