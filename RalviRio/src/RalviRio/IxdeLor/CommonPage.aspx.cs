/*
 * Serves several pages of the admin and member back end from one URL, chosen by the "type" query
 * value: the admin and member framesets, their top toolbar frames, and logout. The admin frameset
 * first applies an optional ViewMode switch to the login record's CustomView flag. That flag picks
 * which left menu page the frameset loads, and GetViewModeLink reads the same flag to offer the
 * opposite switch in the admin toolbar. Pages are written directly with Response.Write from format
 * strings filled with RootPath and values from JcGlobalMessage, JcVerifySN and JcMemberRecord; a
 * missing or unknown type writes nothing here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Reflection;
using Just.Web;
using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.WebControls;

namespace RalviRio.IxdeLor
{
    /// <summary>
    /// 所有JUST CMS后台用到页面
    /// </summary>
    public class CommonPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string sType = Request.QueryString["type"];
            if (sType != null)
            {
                // Lowercasing makes "AdminDefaultPage" and "admindefaultpage" select the same
                // branch.
                switch (sType.ToLower())
                {
                    case "admindefaultpage"://后台御用首页,用了框架页面集
                        if (Request.QueryString["ViewMode"] != null)
                        {
                            // "Custome" in any case turns custom view on only when the logged-in
                            // member ID equals the configured SuperAdmin, compared
                            // case-insensitively; other members keep their current setting.
                            if (Request.QueryString["ViewMode"].Equals("Custome", StringComparison.CurrentCultureIgnoreCase))
                            {
                                if (JcMemberRecord.GetLoginInfo().MemberID.Equals(JcGlobalMessage.GetMessage().SuperAdmin, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    JcMemberRecord.GetLoginInfo().CustomView = true;
                                }
                            }
                            else if (Request.QueryString["ViewMode"].Equals("Common", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Switching back to the common view is applied for any logged-in
                                // member.
                                JcMemberRecord.GetLoginInfo().CustomView = false;
                            }
                        }

                        // A 90-pixel toolbar row sits above a 205-pixel left column and the main
                        // area; {0} is the root path, {1} the title, and {2} the left menu page
                        // chosen from CustomView after the switch above.
                        Response.Write(string.Format(@"
                    <!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.0 Transitional//EN"">
                    <HTML>
                    <HEAD>
                    <TITLE>管理首页____{1}</TITLE>
                    <meta http-equiv=""Content-Type"" content=""text/html; charset=gb2312"">
                    </HEAD>

                    <FRAMESET ROWS=""90,*"" border=""0"" frameborder=""0"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" BORDERCOLOR=""#6E8ADE"">
                        <FRAME SRC=""{0}IxdeLor/CommonPage.aspx?type=admintoppage"" name=""fraToolbar"" frameborder=""no"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" scrolling=""no"">
                        <FRAMESET COLS=""205,*"" border=""0"" frameborder=""0"" FRAMESPACING=""0"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" BORDERCOLOR=""#6E8ADE"" name=""fstMain"">
	                        <FRAME SRC=""{0}Admin/{2}"" NAME=""fraLeft"" id=""fraLeft"" scrolling=""no"" noresize>
	                        <FRAME SRC=""{0}Admin/Admin_Main.aspx"" NAME=""fraMain"" scrolling=""auto"">
                        </FRAMESET>
                    </FRAMESET>
                    <noframes></noframes>
                    <BODY>
                    </BODY>
                    </HTML>",
                            JcGlobalMessage.GetMessage().RootPath,
                            Convert.ToInt32(JcVerifySN.SNStatus) > 3 ? JcGlobalMessage.GetMessage().AgentInfo.Name + "网站管理系统" : "捷派网站管理系统 - Power By cms.example",
                            JcMemberRecord.GetLoginInfo().CustomView ? "Admin_CustomMenu.aspx" : "admin_left.aspx"
                                ));
                        break;
                    case "admintoppage":
                        //获取just产品版本
                        Assembly jcKenelAssembly = Assembly.Load("JalbeDexKenel");
                        // An assembly full name has the form "Name, Version=..., Culture=...,
                        // PublicKeyToken=...", so element 1 trimmed is the whole "Version=..."
                        // pair, inserted as-is into the script query string as {3}.
                        string jcKenelVersion = jcKenelAssembly.FullName.Split(',')[1].Trim();

                        // {1} to {4} fill the query string of the script tag (request URL, server
                        // local address, version pair, user ID); {6} is the version label, {7} the
                        // help links and {8} the view-mode link, with {6} and {7} depending on
                        // whether SNStatus converts to more than 3.
                        Response.Write(string.Format(@"
                    <html>
                    <head>
                    <title>JalbeDex(cms.example)</title>
                    <meta http-equiv=""Content-Type"" content=""text/html; charset=gb2312"">
                    <link href=""{0}skin/just/css/main.css"" rel=""stylesheet"" type=""text/css"">
                    <link href=""{0}skin/just/css/admin.css"" rel=""stylesheet"" type=""text/css"">
                    </head>
                    <body>
                        <div id=""topMenu"">
	                        <div id=""topLogo""></div>
	                        <div id=""top2""></div>
	                        <div id=""menuButton"">
                                <div class=""JustMenu"">
                                    {7}
                                </div>
                                <div class=""CmsMenu"">
                                    {8}<span><a href=""{0}admin/Admin_Channel.aspx"" target=""fraMain"">频道管理</a></span> <span><a href=""{0}admin/Admin_PageSetting.aspx"" target=""fraMain"">模板设置</a></span> <span><a href=""{0}admin/Admin_Single.aspx?type=cache"" target=""fraMain"">缓存管理</a></span> <span><a href=""{0}"" target=""_blank"">网站首页</a></span> <span><a href=""{0}IxdeLor/CommonPage.aspx?type=loginout"" target=""_top"">退出登录</a></span><span class=""version"" id=""spnCurrentVersion"">{6}</span>
                                </div>
                            </div>
                        </div>
                    </body>
                    <script type=""text/javascript"" src=""http://www.cms.example/sn/CmsCount.aspx?SiteUrl={1}&ServerIP={2}&{3}&UserID={4}&Copyright=free""></script>
                    </html>",
                            JcGlobalMessage.GetMessage().RootPath,
                            Request.Url.ToString(),
                            Request.ServerVariables["LOCAL_ADDR"],
                            jcKenelVersion,
                            "FreeUser",
                            "Free",
                            Convert.ToInt32(JcVerifySN.SNStatus) > 3 ? "JustAgent " + JcGlobalMessage.GetMessage().CmsUserVersion : "JalbeDexNet " + JcVerifySN.SNStatus + JcGlobalMessage.GetMessage().CmsUserVersion,
                            Convert.ToInt32(JcVerifySN.SNStatus) > 3 ? string.Format(@"<a href=""{0}"" target=""_blank""><span style=""color:#fff"">帮助中心</span></a> | <a href=""{2}"" target=""_blank""><span style=""color:#fff"">{1}</span></a>", JcGlobalMessage.GetMessage().AgentInfo.HelpUrl, JcGlobalMessage.GetMessage().AgentInfo.Name, JcGlobalMessage.GetMessage().AgentInfo.Site) : @"<a href=""http://www.cms.example/cmshelp/"" target=""_blank""><span style=""color:#fff"">帮助中心</span></a> | <a href=""http://www.cms.example"" target=""_blank""><span style=""color:#fff"">官方网站</span></a>",
                            GetViewModeLink()
                                ));
                        return;

                    case "membertoppage":
                        // The stylesheets and the home link use paths relative to this page's
                        // folder, while the other toolbar links are built from RootPath.
                        Response.Write(string.Format(@"
                    <html>
                    <head>
                    <title>JalbeDex(cms.example)</title>
                    <meta http-equiv=""Content-Type"" content=""text/html; charset=gb2312"">
                    <link href=""../skin/just/css/main.css"" rel=""stylesheet"" type=""text/css"">
                    <link href=""../skin/just/css/admin.css"" rel=""stylesheet"" type=""text/css"">
                    </head>
                    <body>
                        <div id=""topMenu"">
	                        <div id=""topUserLogo""></div>
	                        <div id=""top2""></div>
	                        <div id=""menuButton"">
                                <div class=""JustMenu"">
                                    &nbsp;<!--<a href=""http://www.cms.example/cmshelp/"" target=""_blank""><span style=""color:#fff"">帮助中心</span></a> | <a href=""http://www.cms.example"" target=""_blank""><span style=""color:#fff"">官方网站</span></a>-->
                                </div>
                                <div class=""CmsMenu"">
                                    <span><a href=""{0}Member/Member_PM.aspx?type=receiveBox"" target=""fraMain"">我的短消息</a></span> <span><a href=""{0}Member/Member_info.aspx"" target=""fraMain"">我的资料</a></span> <span><a href=""../Index.aspx"" target=""_blank"">网站首页</a></span> <span><a href=""{0}IxdeLor/CommonPage.aspx?type=loginout"" target=""_top"">退出登录</a></span>
                                </div>
                            </div>
                        </div>
                    </body>
                    </html>",
                            JcGlobalMessage.GetMessage().RootPath
                                ));
                        break;
                    case "memberdefaultpage"://后台御用首页,用了框架页面集
                        // Same layout as the admin frameset, loading the member menu and member
                        // main pages; the title uses SiteTitle when SNStatus converts to more than
                        // 3.
                        Response.Write(string.Format(@"
                    <!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.0 Transitional//EN"">
                    <HTML>
                    <HEAD>
                    <TITLE>会员控制面板______{1}</TITLE>
                    <meta http-equiv=""Content-Type"" content=""text/html; charset=gb2312"">
                    </HEAD>

                    <FRAMESET ROWS=""90,*"" border=""0"" frameborder=""0"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" BORDERCOLOR=""#6E8ADE"">
                        <FRAME SRC=""{0}IxdeLor/CommonPage.aspx?type=membertoppage"" name=""fraToolbar"" frameborder=""no"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" scrolling=""no"">
                        <FRAMESET COLS=""205,*"" border=""0"" frameborder=""0"" FRAMESPACING=""0"" TOPMARGIN=""0"" LEFTMARGIN=""0"" MARGINHEIGHT=""0"" MARGINWIDTH=""0"" BORDERCOLOR=""#6E8ADE"" name=""fstMain"">
	                        <FRAME SRC=""{0}Member/Member_Menu.aspx"" NAME=""fraLeft"" scrolling=""auto"" noresize>
	                        <FRAME SRC=""{0}Member/Member_Main.aspx"" NAME=""fraMain"" scrolling=""auto"">
                        </FRAMESET>
                    </FRAMESET>
                    <noframes></noframes>
                    <BODY>
                    </BODY>
                    </HTML>
                    ",
                            /*0*/ JcGlobalMessage.GetMessage().RootPath,
                            /*name*/ Convert.ToInt32(JcVerifySN.SNStatus)>3 ? JcGlobalMessage.GetMessage().SiteTitle + "后台管理" : "捷派网站管理系统 - Power By cms.example"
                                ));
                        break;
                    case "loginout":
                        // Logout happens before the redirect target is chosen, so it applies
                        // whichever target is used.
                        JcMemberRecord.LoginOut();
                        string sBackUrl = Request.QueryString["BackUrl"];
                        Uri backUri;
                        if (sBackUrl != null && Uri.TryCreate(Request.Url, sBackUrl, out backUri)
                            && (backUri.Scheme == Uri.UriSchemeHttp || backUri.Scheme == Uri.UriSchemeHttps)
                            && backUri.Host.Equals(Request.Url.Host, StringComparison.OrdinalIgnoreCase))
                        {
                            Response.Redirect(backUri.AbsoluteUri);
                        }
                        else
                        {
                            // Fallback target: index.aspx under the root path.
                            Response.Redirect(JcGlobalMessage.GetMessage().RootPath + "index.aspx");
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Returns the toolbar link that switches between the custom and common admin views, or an
        /// empty string when no link applies.
        /// </summary>
        private string GetViewModeLink()
        {
            string sLink = "";

            // Outside the Legal status no link is offered, whatever the member's view.
            if (JcVerifySN.SNStatus == JcVerifySN.SNStatusOption.Legal)
            {
                if (JcMemberRecord.GetLoginInfo().CustomView)
                {
                    // A member already in custom view is offered only the link back to the common
                    // view.
                    sLink = @"<span><a href=""../IxdeLor/CommonPage.aspx?type=admindefaultpage&ViewMode=Common"" target=""top""><font style=""color:red;"">退出自定义</font></a></span> ";
                }
                else
                {
                    // Only the super admin is offered the custom view link, using the same
                    // comparison as the admindefaultpage branch.
                    if (JcMemberRecord.GetLoginInfo().MemberID.Equals(JcGlobalMessage.GetMessage().SuperAdmin,StringComparison.CurrentCultureIgnoreCase))
                    {
                        sLink = @"<span><a href=""../IxdeLor/CommonPage.aspx?type=admindefaultpage&ViewMode=Custome"" target=""top""><font style=""color:red;"">自定义视图</font></a></span> ";
                    }
                }
            }

            return sLink;
        }
    }
}
