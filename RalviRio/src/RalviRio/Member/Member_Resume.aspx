<%@ Page Language="C#" AutoEventWireup="true" Inherits="member_Member_Resume" Codebehind="member_Resume.aspx.cs" %>
<%@ Register assembly="JcWebControl" namespace="Just.WebControls" tagprefix="jus" %>
<%@ Register assembly="JcWebControl" namespace="Just.WebControls" tagprefix="cc1" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>我要制作简历-个人会员中心</title>
    <link href="<%=JalbeDexPath %>cms/css/defaultcss.css" type="text/css" rel="stylesheet" />
</head>
<body>
    <div id="JustResultBox" runat="server">
</div>
    <form id="form1" runat="server">
        <div id="SubMenu">
            <ul>
                <li class="oncurrent"><span><a href="Member_Resume.aspx?type=base">基本资料</a></span></li>
                <li><span><a href="Member_Resume.aspx?type=education">教育经历</a></span></li>
                <li><span><a href="Member_Resume.aspx?type=experience">工作经历</a></span></li>
                <li><span><a href="Member_Resume.aspx?type=language">外语水平</a></span></li>
                <li><span><a href="Member_Resume.aspx?type=family">家庭成员</a></span></li>
                <li class="linetext1"><span><a href="../">返回首页</a></span></li>
            </ul>
        </div>
    <div id="page-content">
        <asp:Panel ID="pnlBase" runat="server" Visible="False">
            <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" class="tableInfo">
                        <tr>
                            <td class="tdname">
                                姓名
                            </td>
                            <td class="tdvalue">
                                &nbsp;<jus:JcTextBox ID="txtCnName" runat="server" ErrMsg="&lt;br&gt;您还未输入姓名" Must="True" Width="142px"></jus:JcTextBox>
                                英文名:&nbsp;<jus:JcTextBox ID="txtEnName" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                性别
                            </td>
                            <td class="tdvalue">
                                &nbsp;<asp:RadioButton ID="rdbBoy" runat="server" Text="男" Checked="True" GroupName="sex" />
                                <asp:RadioButton ID="rdbGirl" runat="server" Text="女" GroupName="sex" />
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                年龄
                            </td>
                            <td class="tdvalue">
                                &nbsp;
                                <jus:JcTextBox ID="txtAge" runat="server" Type="Numeric" Width="92px"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                身高
                            </td>
                            <td class="tdvalue">
                                &nbsp;
                                <jus:JcTextBox ID="txtStature" runat="server" Type="Numeric" Width="100px"></jus:JcTextBox>
                                
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                籍贯
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtNativePlace" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                民族
                            </td>
                            <td class="tdvalue">
                                &nbsp;<jus:JcTextBox ID="txtNation" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                出生日期
                            </td>
                            <td class="tdvalue">
                            
                                &nbsp;
                                
                                <jus:JcDateSelector ID="jdsBirthday" runat="server" DateStyle="yyyy-MM-dd" />
                                
                            </td>
                            <td class="tdname">
                                期望薪金
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtAnticipantEmolument" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                政治背景
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtPoliticalBackground" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                档案保管单位
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtArchivesDepositary" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                学历
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtDiploma" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                毕业时间
                            </td>
                            <td class="tdvalue">
                            &nbsp;
                                <jus:JcDateSelector ID="jdsFinishStudyTime" runat="server" DateStyle="yyyy-MM-dd" />
                               
                            </td>
                        </tr>
                        
                        <tr>
                            <td class="tdname">
                                职称
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtProfessionalTitle" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                婚姻状况
                            </td>
                            <td class="tdvalue">
                                &nbsp;<asp:DropDownList ID="ddlMarriage" runat="server">
                                    <asp:ListItem Value="未婚" Selected="True">未婚</asp:ListItem>
                                    <asp:ListItem Value="已婚">已婚</asp:ListItem>
                                </asp:DropDownList>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                体重
                            </td>
                            <td class="tdvalue">
                                &nbsp;<jus:JcTextBox ID="txtAvoirdupois" runat="server" Type="Numeric" Width="87px"></jus:JcTextBox>
                                公斤</td>
                            <td class="tdname">
                                E-mail
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtMail" runat="server" Type="Email"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            
                            <td class="tdname">
                                身份证
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtIDCard" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                视力
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtEyesight" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                血型
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtBloodType" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                户口所在地
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtHomeAddress" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                邮编
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtPostCode" runat="server" Type="PostCode"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                现居地
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtResidence" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                
                                <p>联系地址</p>
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtContactAddress" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                电话
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtPhone" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                公积金缴纳号
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtAccumulationFundCode" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                社保缴纳号
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtSocialInsuranceCode" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                个人简介
                            </td> 
                            <td class="tdvalue" colspan="3">
                            <script type="text/javascript" src="<%=JalbeDexPath%>cms/js/UBB/insertAtCaret.js"></script>
                            <jus:JcUBB ID="JcUBB1" runat="server" OnlyUBBButtons="b,i,u,code,quote,color,indent,img,image,table,list,url" RelativePathPrex="../" Target="txtInfo" UBBType="Basic" />
                            <br />
                                <jus:JcTextBox ID="txtInfo" runat="server" Height="178px" TextMode="MultiLine" 
                                    Width="100%"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr  style="height:60px;">
                            <td class="tdname">
                                <div>个人优势</div>
                            </td>
                            <td class="tdvalue" colspan="3">
                                <span class="TitleContet"><jus:JcTextBox ID="txtStrongSuit" 
                                    runat="server" Height="60px" TextMode="MultiLine" Width="100%"></jus:JcTextBox></span>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdcenter" colspan="4" style="height:60px;">
                            <br />
                            <jus:JcButton ID="btnModify" runat="server" OnClick="btnModify_Click" Text="保存基本资料"
                                    Width="118px" />
                                    <br />
                                    <br />
                            </td>
                        </tr>
                        <tr>
                            <td colspan="4" align="left" class="tdtitle">&nbsp;</td>
                        </tr>
                    </table>
                    
        </asp:Panel>
        <asp:Panel ID="pnlEducation" runat="server" Visible="False">
            <table border="0" cellpadding="0" cellspacing="1" style="width: 100%">
                        <tr>
                            <td class="tdname">
                                学校/机构
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtOrganization" runat="server" ErrMsg="请填写学校/机构" 
                                    Must="True" Width="268px"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                系别/部分
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtPart" runat="server" ErrMsg="请填写系别/部门" Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                专业
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtSpeciality" runat="server" ErrMsg="请填写专业名称" 
                                    Must="True" Width="268px"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                开始时间
                            </td>
                            <td class="tdvalue">
                            
                            <jus:JcDateSelector ID="jdsEduBeginTime" runat="server" DateStyle="yyyy-MM-dd" />
                                
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                结束时间
                            </td>
                            <td class="tdvalue">
                            
                            <jus:JcDateSelector ID="jdsEduEndTime" runat="server" DateStyle="yyyy-MM-dd" />
                               
                            </td>
                            <td class="tdname">
                                学习形式
                            </td>
                            <td class="tdvalue">
                            &nbsp;&nbsp;
                                <asp:DropDownList ID="ddlStudyForm" runat="server">
                                    <asp:ListItem Value="全日制">全日制</asp:ListItem>
                                    <asp:ListItem Value="半日制">半日制</asp:ListItem>
                                    <asp:ListItem Value="定时制">定时制</asp:ListItem>
                                </asp:DropDownList>
                            </td>
                        </tr>
                        <tr >
                            <td class="tdname">
                                证明人
                            </td>
                            <td class="tdvalue" colspan="3">
                            <jus:JcTextBox ID="txtAttestor" runat="server" Width="331px"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr class="backgray">
                            <td class="tdcenter" colspan="4">
                                <br />
                                
                                <jus:JcButton ID="btnSaveEducation" runat="server" Text="保存教育经历" 
                                    ValidationGroup="None" onclick="btnSaveEducation_Click" />
                                
                                    <br />
                                <br />
                            </td>
                        </tr>
                    </table>
                    <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" 
                            border="0" class="tableInfo">
                        <tr>
                            <td colspan="4" align="center">
                            <asp:DataList ID="dlEducationList" runat="server" Width="100%">
                            <HeaderTemplate>
                                <table cellpadding=0 cellspacing=0 border=0 width=100%>
                                <tr>
                                <td class="tdname" width="20%">机构名称</td>
                                <td class="tdname" width="15%">院系/部门</td>
                                <td class="tdname" width="20%">就读时间</td>
                                <td class="tdname" width="15%">专业</td>
                                <td class="tdname">证明人</td>
                                <td class="tdname">操作</td>
                                </tr>
                            </HeaderTemplate>
                            <ItemTemplate>
                                <tr>
                                <td class="tdname"><%#Eval("Organization")%></td>
                                <td class="tdname"><%#Eval("Part")%></td>
                                <td class="tdname"><%#Eval("BeginTime", "{0:D}")%>-<%#Eval("EndTime", "{0:D}")%></td>
                                <td class="tdname"><%#Eval("Speciality")%></td>
                                <td class="tdname"><%#Eval("Attestor")%></td>
                                <td class="tdname"><asp:HyperLink Text="修改" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=education&editid=" + Eval("ID")%>' 
                                        runat="server" />&nbsp;
                                <asp:HyperLink Text="删除" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=education&delid=" + Eval("ID")%>' 
                                        Visible='<%#Convert.ToInt32(Eval("ID"))!=Convert.ToInt32(Request.QueryString["editid"])%>' 
                                        runat="server" /></td>
                                
                                </tr>
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                            </asp:DataList> <a name="m1"></a>
                            </td>
                        </tr>
        </table>
        </asp:Panel>
        
        
        
        <asp:Panel ID="pnlLanguage" runat="server" Visible="False">
            <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" border="0">
                        <tr>
                            <td class="tdname">
                                外语名称
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtLanguageName" runat="server" ErrMsg="请填写外语名称" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                外语水平
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtLanguageLevel" runat="server" ErrMsg="请填写外语水平" Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr class="backgray">
                            <td class="tdcenter" colspan="4">
                                <br />
                                <jus:JcButton ID="btnSaveLanguage" runat="server" Text="保存外语水平" 
                                    onclick="btnSaveLanguage_Click" />
                                
                                    <br />
                                <br />
                            </td>
                        </tr>
                    </table>
                    <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" 
                            border="0">
                     <tr>
                     <td class="tdcenter">
                            <asp:DataList ID="dlLanguage" runat="server" Width="100%">
                            <HeaderTemplate>
                                <table cellpadding=0 cellspacing=0 border=0 width=100%>
                                <tr>
                                <td class="tdname">外语名称</td>
                                <td class="tdname">外语水平</td>
                                <td class="tdname">操作</td>
                                </tr>
                            </HeaderTemplate>
                            <ItemTemplate>
                                <tr>
                                <td class="tdname"><%#Eval("LanguageName")%></td>
                                <td class="tdname"><%#Eval("LanguageLevel")%></td>
                                <td class="tdname"><asp:HyperLink Text="修改" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=language&editid=" + Eval("ID")%>' 
                                        runat="server" />&nbsp;
                                <asp:HyperLink Text="删除" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=language&delid=" + Eval("ID")%>' 
                                        Visible='<%#Convert.ToInt32(Eval("ID"))!=Convert.ToInt32(Request.QueryString["editid"])%>' 
                                        runat="server" /></td>
                                
                                </tr>
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                            </asp:DataList>
                            </td>
                        </tr>
                    </table>
        </asp:Panel>
        <asp:Panel ID="pnlExperience" runat="server" Visible="False">
            <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" border="0">
                        <tr>
                            <td class="tdname">
                                单位名称
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtCompanyName" runat="server" ErrMsg="请填写单位名称" 
                                    Must="True" Width="325px"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                职位名称
                            </td>
                            <td align="left">
                                <jus:JcTextBox ID="txtPosition" runat="server" ErrMsg="请填写职位名称" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                薪酬
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtEmolument" runat="server" ErrMsg="请填写薪酬" Must="True"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                开始时间
                            </td>
                            <td>
                            
                            <jus:JcDateSelector ID="jdsExpBeginTime" runat="server" DateStyle="yyyy-MM-dd" />
                                
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                结束时间
                            </td>
                            <td>
                                
                                <jus:JcDateSelector ID="jdsExpEndTime" runat="server" DateStyle="yyyy-MM-dd" />
                            </td>
                            <td class="tdname">
                                证明人
                            </td>
                            <td>
                                <jus:JcTextBox ID="txtExpAttestor" runat="server"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                离职原因
                            </td>
                            <td colspan="3">
                                <jus:JcTextBox ID="txtDimissionCause" runat="server" Width="346px"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr class="backgray">
                            <td class="tdcenter" colspan="4">
                            <br />
                                <jus:JcButton ID="btnSaveExperience" runat="server" Text="保存工作经历" 
                                    onclick="btnSaveExperience_Click" />
                                <br />
                            <br />
                            </td>
                        </tr>
                    </table>
                   <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" 
                            border="0">
                        <tr>
                            <td colspan="4" align="center">
                            <asp:DataList ID="dlExperience" runat="server" Width="100%">
                            <HeaderTemplate>
                                <table cellpadding=0 cellspacing=0 border=0 width=100%>
                                <tr>
                                <td class="tdname">公司名称</td>
                                <td class="tdname">职位名称</td>
                                <td class="tdname">在职时间</td>
                                <td class="tdname">证明人</td>
                                <td class="tdname">操作</td>
                                </tr>
                            </HeaderTemplate>
                            <ItemTemplate>
                                <tr>
                                <td class="tdname"><%#Eval("CompanyName")%></td>
                                <td class="tdname"><%#Eval("PositionName")%></td>
                                <td class="tdname"><%#Eval("BeginTime","{0:D}")%>&nbsp;-&nbsp;<%#Eval("EndTime","{0:D}")%></td>
                                <td class="tdname"><%#Eval("Attestor")%></td>
                                <td class="tdname"><asp:HyperLink Text="修改" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=experience&editid=" + Eval("ID")%>' 
                                        runat="server" />&nbsp;
                                <asp:HyperLink Text="删除" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=experience&delid=" + Eval("ID")%>' 
                                        Visible='<%#Convert.ToInt32(Eval("ID"))!=Convert.ToInt32(Request.QueryString["editid"])%>' 
                                        runat="server" /></td>
                                
                                </tr>
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                            </asp:DataList> 
                            </td>
                        </tr>
                    </table>
        </asp:Panel> 
        <asp:Panel ID="pnlFamily" runat="server" Visible="False">
            <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" border="0">
                        <tr>
                            <td class="tdname">
                                成员身份
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtMemberType" runat="server" ErrMsg="请填写成员身份" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                姓名
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtMemberName" runat="server" ErrMsg="请填写家庭成员姓名" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                家属简历
                            </td>
                            <td class="tdvalue">
                                    <jus:JcTextBox ID="txtLocus" runat="server"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                现住地
                            </td>
                            <td>
                                <jus:JcTextBox ID="txtFamilyResidence" runat="server" ErrMsg="请填写现住地" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr>
                            <td class="tdname">
                                工作状况
                            </td>
                            <td class="tdvalue">
                                <jus:JcTextBox ID="txtWorkPlace" runat="server" ErrMsg="请填写工作状况" 
                                    Must="True"></jus:JcTextBox>
                            </td>
                            <td class="tdname">
                                联系方式
                            </td>
                            <td>
                                <jus:JcTextBox ID="txtTelphone" runat="server" ErrMsg="请填写联系方式" Must="True"></jus:JcTextBox>
                            </td>
                        </tr>
                        <tr class="backgray">
                            <td class="tdcenter" colspan="4">
                            <br />
                                <jus:JcButton ID="btnSaveFamily" runat="server" Text="保存家庭成员" 
                                    onclick="btnSaveFamily_Click" />
                                <br />
                            <br />
                            </td>
                        </tr>
                    </table>
                     <table style="width: 100%; text-align: left;" cellpadding="0" cellspacing="1" 
                            border="0">
            
                        <tr>
                            <td class="tdcenter" colspan="4">
                            <asp:DataList ID="dlFamily" runat="server" Width="100%">
                            <HeaderTemplate>
                                <table cellpadding=0 cellspacing=0 border=0 width=100%>
                                <tr>
                                <td class="tdname">成员身份</td>
                                <td class="tdname">姓名</td>
                                <td class="tdname">工作状态</td>
                                <td class="tdname">联系方式</td>
                                <td class="tdname">操作</td>
                                </tr>
                            </HeaderTemplate>
                            <ItemTemplate>
                                <tr>
                                <td class="tdname"><%#Eval("MemberType")%></td>
                                <td class="tdname"><%#Eval("MemberName")%></td>
                                <td class="tdname"><%#Eval("WorkPlace")%></td>
                                <td class="tdname"><%#Eval("Telphone")%></td>
                                <td class="tdname"><asp:HyperLink Text="修改" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=family&editid=" + Eval("ID")%>' 
                                        runat="server" />&nbsp;
                                <asp:HyperLink Text="删除" 
                                        NavigateUrl='<%#"Member_Resume.aspx?type=family&delid=" + Eval("ID")%>' 
                                        Visible='<%#Convert.ToInt32(Eval("ID"))!=Convert.ToInt32(Request.QueryString["editid"])%>' 
                                        runat="server" /></td>
                                
                                </tr>
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                            </asp:DataList>
                            </td>
                        </tr>
                    </table>
        </asp:Panel>
    </div>
    </form>
</body>
</html>
