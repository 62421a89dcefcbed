<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalviRio.Admin.Admin_Soft" ValidateRequest="false" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls" TagPrefix="jus" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.Tree" TagPrefix="tree" %>
<%@ Register Assembly="JcWebControl" Namespace="Just.WebControls.FCKeditor" TagPrefix="fck" %>
<%@ Register Assembly="JalbeDexKenel" Namespace="Just.CmsKenel.WebControls" TagPrefix="Just" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
<title>软件管理</title>
<link href="../skin/just/css/admin.css" rel="stylesheet" type="text/css" />
<script type="text/javascript" src="../js/AdminForm.js"></script>
</head>
<body>
<form id="form1" runat="server">
<div id="JustResultBox" runat="server"></div>
<asp:Panel ID="pnlSoftManage" runat="server" Visible="false">
    <p><a href="?type=add&amp;ChannelID=<%=ChannelID %>">发布新的软件</a></p>
    <p>
        <asp:RadioButton ID="rdoAll" runat="server" GroupName="Checked" Text="全部" />
        <asp:RadioButton ID="rdoChecked" runat="server" GroupName="Checked" Text="已审核" />
        <asp:RadioButton ID="rdoNotChecked" runat="server" GroupName="Checked" Text="未审核" />
        <asp:CheckBox ID="ckbSearchIsTop" runat="server" Text="置顶" />
        <asp:CheckBox ID="ckbSearchIsCommend" runat="server" Text="推荐" />
        <asp:CheckBox ID="ckbSearchIsHot" runat="server" Text="热门" />
        <tree:JcTree ID="ddlSearchClass" runat="server" DefaultText="所有栏目" DefaultValue="-1" />
        <asp:DropDownList ID="ddlSearchKeywordType" runat="server">
            <asp:ListItem Value="Title">标题</asp:ListItem>
            <asp:ListItem Value="Content">内容</asp:ListItem>
            <asp:ListItem Value="Author">作者</asp:ListItem>
            <asp:ListItem Value="Adder">添加人</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="txtSearchKeyword" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClientClick="SearchPost(this.form);" />
    </p>
    <asp:DataList ID="dlSoftList" runat="server" RepeatLayout="Table">
        <HeaderTemplate>选择 | ID | 标题 | 栏目 | 添加人 | 时间 | 点击 | 状态 | 操作</HeaderTemplate>
        <ItemTemplate>
            <input type="checkbox" name="IDList" value="<%# Eval("ID") %>" />
            <%# Eval("ID") %> |
            <a href="<%# Just.CmsKenel.JcChannelProvider.Current.GetChannelDynamicViewPath(1, ChannelID, Convert.ToInt32(Eval("ID"))) %>" target="_blank"><%# Eval("Title") %></a> |
            <%# Eval("ClassName") %> | <%# Eval("Adder") %> | <%# Eval("AddTime") %> | <%# Eval("Hits") %> |
            <%# Convert.ToInt32(Eval("IsChecked")) == 1 ? "已审核 <a href=\"javascript:\" onclick=\"Admin_Soft.CheckSoft(" + Eval("ID") + ",0,function(){location.reload();})\">取消审核</a>" : "未审核 <a href=\"javascript:\" onclick=\"Admin_Soft.CheckSoft(" + Eval("ID") + ",1,function(){location.reload();})\">审核</a>" %><%# Convert.ToInt32(Eval("IsTop")) == 1 ? " 置顶" : "" %><%# Convert.ToInt32(Eval("IsCommend")) == 1 ? " 推荐" : "" %><%# Convert.ToInt32(Eval("IsHot")) == 1 ? " 热门" : "" %> |
            <a href="?type=edit&amp;ChannelID=<%=ChannelID %>&amp;SoftID=<%# Eval("ID") %>">修改</a>
            <a href="?type=del&amp;ChannelID=<%=ChannelID %>&amp;SoftID=<%# Eval("ID") %>" onclick="return confirm('确定删除吗？');">删除</a>
            <a href="Admin_Comment.aspx?ModuleID=1&amp;RecordID=<%# Eval("ID") %>">评论(<%# Eval("CommentSum") %>)</a>
        </ItemTemplate>
    </asp:DataList>
    <p><Just:JcCmsPageButton ID="pbSoft" runat="server" /></p>
    <p>
        <select name="ddlBatchType">
            <option>审核所选</option><option>取消审核</option>
            <option>置顶所选</option><option>取消置顶</option>
            <option>设为热门</option><option>取消热门</option>
            <option>推荐所选</option><option>取消推荐</option>
            <option>批量删除</option>
        </select>
        <asp:Button ID="btnBatchManage" runat="server" Text="执行" OnClick="btnBatchManage_Click" />
    </p>
</asp:Panel>
<asp:Panel ID="pnlSoftInfo" runat="server" Visible="false">
    <div id="divCustomViewControl" runat="server"><a href="../IxdeLor/FormLayout.aspx?layout=400&amp;channelid=<%=ChannelID %>">自定义表单</a></div>
    <input type="hidden" id="hidLayout" runat="server" />
    <input type="hidden" id="hidChannelID" runat="server" />
    <table>
        <tr><td>所属栏目</td><td><tree:JcTree ID="ddlSoftClass" runat="server" /></td></tr>
        <tr><td>软件名称</td><td><jus:JcTextBox ID="txtTitle" runat="server" Must="true" ErrMsg="请输入软件名称" Width="300" />
            <span id="DTag_TitleColor" runat="server"><select id="ddlTitleColor" runat="server">
                <option value="">颜色</option><option value="red">红</option><option value="blue">蓝</option><option value="green">绿</option><option value="#ff6600">橙</option>
            </select><button type="button" id="btn_DTag_TitleColor" runat="server" onclick="HideLayout(this, 400)">隐藏</button></span>
            <span id="DTag_TitleFontFace" runat="server"><select id="ddlTitleFontFace" runat="server">
                <option value="">字体</option><option value="宋体">宋体</option><option value="黑体">黑体</option><option value="楷体_GB2312">楷体</option>
            </select><button type="button" id="btn_DTag_TitleFontFace" runat="server" onclick="HideLayout(this, 400)">隐藏</button></span></td></tr>
        <tr id="DTag_Author" runat="server"><td>作者</td><td><jus:JcTextBox ID="txtAuthor" runat="server" /><button type="button" id="btn_DTag_Author" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Comefrom" runat="server"><td>来源</td><td><jus:JcTextBox ID="txtComefrom" runat="server" /><button type="button" id="btn_DTag_Comefrom" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Keyword" runat="server"><td>关键字</td><td><jus:JcTextBox ID="txtKeyword" runat="server" /><button type="button" id="btn_DTag_Keyword" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_OperatingSystem" runat="server"><td>运行平台</td><td><jus:JcTextBox ID="txtOperatingSystem" runat="server" Text="Windows" /><button type="button" id="btn_DTag_OperatingSystem" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_SoftSize" runat="server"><td>软件大小</td><td><jus:JcTextBox ID="txtSoftSize" runat="server" /><button type="button" id="btn_DTag_SoftSize" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_DemoUrl" runat="server"><td>演示地址</td><td><jus:JcTextBox ID="txtDemoUrl" runat="server" Width="300" /><button type="button" id="btn_DTag_DemoUrl" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Status" runat="server"><td>状态</td><td>
            <asp:CheckBox ID="ckbIsChecked" runat="server" Text="已审核" />
            <asp:CheckBox ID="ckbIsTop" runat="server" Text="置顶" />
            <asp:CheckBox ID="ckbIsCommend" runat="server" Text="推荐" />
            <asp:CheckBox ID="ckbIsHot" runat="server" Text="热门" /><button type="button" id="btn_DTag_Status" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_MiniPicture" runat="server"><td>缩略图</td><td><jus:JcTextBox ID="txtMiniPicture" runat="server" Width="300" /><button type="button" id="btn_DTag_MiniPicture" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_External" runat="server"><td>转向链接</td><td><asp:CheckBox ID="ckbIsExternal" runat="server" Text="使用转向链接" />
            <jus:JcTextBox ID="txtHtmlPath" runat="server" Enabled="false" Width="300" /><button type="button" id="btn_DTag_External" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Description" runat="server"><td>简介</td><td><jus:JcTextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Width="400" /><button type="button" id="btn_DTag_Description" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="trContent" runat="server"><td>软件介绍</td><td><fck:FCKeditor ID="txtSoftContent" runat="server" /></td></tr>
        <tr id="DTag_NewDown" runat="server"><td>下载地址</td><td><div id="divUrls" runat="server"><div class="SingleModule"><input type="text" name="txtNewDownTitle" value="本地下载" style="width:80px;" /> <input type="text" name="txtNewDownUrl" /> <input type="button" value="选择文件" onclick="SelectFile(this.parentNode.getElementsByTagName('INPUT')[1])" /> <input type="button" value="增加选项框" onclick="AddNewDownUrl(this.parentNode.parentNode)" /></div></div><button type="button" id="btn_DTag_NewDown" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="divHtmlBuild" runat="server"><td>生成HTML</td><td>
            <asp:CheckBox ID="ckbIsMakeHtml" runat="server" Text="生成内容页" />
            <asp:CheckBox ID="ckbIsMakeListHtml" runat="server" Text="生成列表页" />
            <asp:CheckBox ID="ckbIsMakeChannelIndex" runat="server" Text="生成频道首页" /></td></tr>
        <tr id="DTag_DAdder" runat="server"><td>添加人</td><td><jus:JcSpan ID="spnAdder" runat="server" /><button type="button" id="btn_DTag_DAdder" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_AddTime" runat="server"><td>添加时间</td><td><jus:JcDateSelector ID="jdsAddTime" runat="server" DateStyle="yyyy-MM-dd HH:mm:ss" /><button type="button" id="btn_DTag_AddTime" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_SoftType" runat="server"><td>软件类型</td><td><asp:DropDownList ID="ddlSoftType" runat="server">
                <asp:ListItem>国产软件</asp:ListItem><asp:ListItem>国外软件</asp:ListItem><asp:ListItem>汉化补丁</asp:ListItem></asp:DropDownList><button type="button" id="btn_DTag_SoftType" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_SoftLanguage" runat="server"><td>软件语言</td><td><asp:DropDownList ID="ddlSoftLanguage" runat="server">
                <asp:ListItem>简体中文</asp:ListItem><asp:ListItem>繁体中文</asp:ListItem><asp:ListItem>英文</asp:ListItem><asp:ListItem>多国语言</asp:ListItem></asp:DropDownList><button type="button" id="btn_DTag_SoftLanguage" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_CopyrightType" runat="server"><td>授权方式</td><td><asp:DropDownList ID="ddlCopyrightType" runat="server">
                <asp:ListItem>免费版</asp:ListItem><asp:ListItem>共享版</asp:ListItem><asp:ListItem>试用版</asp:ListItem><asp:ListItem>商业版</asp:ListItem></asp:DropDownList><button type="button" id="btn_DTag_CopyrightType" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_DecompressPassword" runat="server"><td>解压密码</td><td><jus:JcTextBox ID="txtDecompressPassword" runat="server" /><button type="button" id="btn_DTag_DecompressPassword" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_NeedPower" runat="server"><td>下载权限</td><td><asp:DropDownList ID="ddlNeedPower" runat="server" AppendDataBoundItems="true">
                <asp:ListItem Value="0">所有人</asp:ListItem>
            </asp:DropDownList><button type="button" id="btn_DTag_NeedPower" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_NeedMoney" runat="server"><td>需要金钱</td><td><jus:JcTextBox ID="txtNeedMoney" runat="server" Text="0" Type="Numeric" /><button type="button" id="btn_DTag_NeedMoney" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Rank" runat="server"><td>星级</td><td><asp:DropDownList ID="ddlRank" runat="server">
                <asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem Selected="True">3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem>
            </asp:DropDownList><button type="button" id="btn_DTag_Rank" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_Hits" runat="server"><td>点击数</td><td><jus:JcTextBox ID="txtHits" runat="server" Text="0" Type="Numeric" /><button type="button" id="btn_DTag_Hits" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
        <tr id="DTag_DownTimes" runat="server"><td>下载次数</td><td><jus:JcTextBox ID="txtDownTimes" runat="server" Text="0" Type="Numeric" /><button type="button" id="btn_DTag_DownTimes" runat="server" onclick="HideLayout(this, 400)">隐藏</button></td></tr>
    </table>
    <p><jus:JcButton ID="btnSaveSoft" runat="server" Text="保存" OnClick="btnSaveSoft_Click" /></p>
</asp:Panel>
</form>
</body>
</html>
