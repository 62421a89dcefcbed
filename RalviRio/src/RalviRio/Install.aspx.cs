/*
 * Completes a site installation from a posted form, then generates the site's ASPX pages from skin
 * templates. Page_Load acts only when the form carries txtCmsSiteUrl. It derives the application
 * root from the request path, stores path and cache settings, resets the admin password, deletes
 * the install files and calls InstallTemplate. InstallTemplate reads page and channel rows from
 * the database and passes each template to InstallPage. InstallPage loads the template text,
 * rewrites resource paths through TransformPath, prepends control-registration and optional
 * output-cache directives, and writes the result as GB2312; sRootPath and sDBConn are set by
 * Page_Load and read by the other methods.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel;
using Just.Web;
using Just.Security;
using System.IO;
using Just.DataBase;
using System.Text;
using System.Web.Compilation;
using System.Text.RegularExpressions;

namespace RalviRio
{
    public class Install : JcPage
    {
        /// <summary>
        /// Application root with a trailing slash; TransformPath and InstallPage prefix generated
        /// paths with it, and it stays empty unless Page_Load has run its install branch.
        /// </summary>
        private string sRootPath = "";
        private string sDBConn = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request without the install form field does nothing here and only renders the page
            // markup.
            if (Request.Form["txtCmsSiteUrl"] != null)
            {
                //根据访问路径设置系统应用程序路径
                sRootPath = Request.Path.Substring(0, Request.Path.Length - 12);
                // All three path settings derive from the same root, so the admin and control
                // paths sit under it.
                JcWeb.SetAppSetting("WebControlPath", sRootPath + "WebControls", sRootPath);
                JcWeb.SetAppSetting("AdminPath", sRootPath + "Admin/", sRootPath);
                JcWeb.SetAppSetting("RootPath", sRootPath, sRootPath);
                Response.Write("设置网站路径成功。<br /><br />");

                //设置网站缓存前缀
                JcWeb.SetAppSetting("CacheName", GetRequestFormStr("appprefix", "Just"), sRootPath);
                Response.Write("设置网站缓存前缀成功。<br /><br />");

                // The connection string is read from configuration here; InstallTemplate later
                // uses the same value through sDBConn.
                sDBConn = JcWeb.GetAppSetting("ConnStr");
                //修改管理员密码
                JcDbOperator.ExecuteNonQuery(sDBConn, "Update JT_Member set AdminPass='" + JcStringEncode.MD5(GetRequestFormStr("adminpass", "admin888")) + "' Where MemberID='admin' ");
                Response.Write("重置网站管理员密码成功。<br /><br />");

                //删除安装包文件
                File.Delete(Server.MapPath(sRootPath + "Install.html"));
                Response.Write("删除安装文件[Install.html]成功。<br />");

                //删除安装页面
                File.Delete(Server.MapPath(sRootPath + "Install.aspx"));
                Response.Write("删除安装文件[Install.aspx]成功。<br /><br />");

                // Depends on sRootPath and sDBConn, both assigned above.
                InstallTemplate();
                Response.Write("安装<strong>[默认(default)]</strong>皮肤成功,如果您需要换皮肤,请到后台管理中设置。<br /><br />");
                Response.Write("<a href=\"Admin/Admin_Login.aspx\">[立即进入后台进行更多的站点设置]</a><br /><br />");
            }
        }

        /// <summary>
        /// 安装网站页面模板
        /// </summary>
        private void InstallTemplate()
        {
            try
            {
                //从数据库中取出模板文件
                DataTable dtPageSetting = JcDbOperator.GetDataSet(sDBConn, "select TemplatePath,FileName,CacheTimeSpan From JT_PageSetting", CommandType.Text, null).Tables[0];
                // A FileName without "/" is placed under www/<current skin>/aspx/ below the root,
                // while one containing "/" is taken relative to the root; root "/", skin "default"
                // and "about.aspx" give "/www/default/aspx/about.aspx".
                foreach (DataRow dr in dtPageSetting.Rows)
                {
                    //将页面模板生成静态文件
                    InstallPage(dr["TemplatePath"].ToString(), sRootPath + (dr["FileName"].ToString().Contains("/") ? "" : "www/" + JcGlobalMessage.GetMessage().SkinName + "/aspx/") + dr["FileName"].ToString(), Convert.ToInt32(dr["CacheTimeSpan"]));
                }

                // Each channel gets Index.aspx, List.aspx and View.aspx in its BuildCatalog
                // folder, all with no output cache.
                DataTable dtChannel = JcDbOperator.GetDataSet(sDBConn, "select IndexTemplate,ListTemplate,ViewTemplate,BuildCatalog From JT_Channel", CommandType.Text, null).Tables[0];
                foreach (DataRow dr in dtChannel.Rows)
                {
                    //将页面模板生成静态文件
                    InstallPage(dr["IndexTemplate"].ToString(), sRootPath + dr["BuildCatalog"].ToString() + "/Index.aspx", 0);
                    InstallPage(dr["ListTemplate"].ToString(), sRootPath + dr["BuildCatalog"].ToString() + "/List.aspx", 0);
                    InstallPage(dr["ViewTemplate"].ToString(), sRootPath + dr["BuildCatalog"].ToString() + "/View.aspx", 0);
                }
            }
            catch (Exception ex)
            {
                // Rethrowing stops Page_Load before it writes the remaining success lines.
                throw ex;
            }
        }

        /// <summary>
        /// 将用户的皮肤复制到相应目录并将里边的文件路径替换
        /// </summary>
        /// <param name="sOldHtml">皮肤文件html内容</param>
        /// <param name="sSkinName">皮肤名称</param>
        /// <returns>路径替换后的皮肤文件html内容</returns>
        public string TransformPath(string sOldHtml, string sSkinName)
        {
            try
            {
                //相对路径转成网站根路径形式
                string sRegFullPath = @"[^<>\s""'(]+?\.(gif|jpg|css|js|png|htc|shtml|inc|xml|swf|mp3|wma|aspx)";
                // Any run of characters without angle brackets, whitespace, quotes or "(" that
                // ends in one of the listed extensions is treated as a file reference, matched
                // case-insensitively.
                sOldHtml = Regex.Replace(sOldHtml, sRegFullPath,
                delegate(Match mtUrl)
                {
                    string sResult = "";
                    //是不是/和\开头，或者是http://这种路径形式 符合下边正则表达式均不处理
                    if (mtUrl.Success)
                    {
                        sResult = mtUrl.Value;
                        string sRegRelative = @"^(\w+://|[/\\]).+$";
                        if (!Regex.IsMatch(mtUrl.Value, sRegRelative, RegexOptions.Compiled | RegexOptions.IgnoreCase))
                        {
                            //将相对路径替换成具体文件路径
                            sResult = Regex.Replace(mtUrl.Value, @"\.\.[/\\]", "", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                            // An .aspx reference maps to the site root instead of the skin folder:
                            // with root "/", "list.aspx" becomes "/list.aspx".
                            if (sResult.EndsWith("aspx"))
                            {
                                //如果以aspx结尾则指向的是特别页面
                                sResult = sRootPath + sResult;
                            }
                            else
                            {
                                //其他则认为指向是皮肤路径下的文件
                                sResult = sRootPath + "Template/" + sSkinName + "/" + sResult;
                            }
                        }
                    }

                    return sResult;
                },
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

                //jc控件路径指定为皮肤目录下,根据不同皮肤而不同
                string sRegExpJust = @"<Just:(?<ControlName>Jc\w+)\s+(?<Properties>(\w+\s*=\s*"".*?"")+)>(?<TemplateHtml>[\s\S]*?)</Just:\k<ControlName>\s*>";
                // Each <Just:Jc...> element with at least one name="value" attribute and a closing
                // tag of the same name gets a SkinName attribute for this skin; the closing tag is
                // rebuilt without trailing whitespace.
                sOldHtml = Regex.Replace(sOldHtml, sRegExpJust,
                    delegate(Match match)
                    {
                        if (match.Success)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("<Just:");
                            sb.Append(match.Groups["ControlName"].Value);
                            sb.Append(" ");
                            sb.Append(match.Groups["Properties"].Value);
                            sb.AppendFormat(" SkinName=\"{0}\"", sSkinName);
                            sb.Append(">");
                            sb.Append(match.Groups["TemplateHtml"].Value);
                            sb.Append("</Just:");
                            sb.Append(match.Groups["ControlName"].Value);
                            sb.Append(">");
                            return sb.ToString();
                        }
                        return match.Value;
                    },
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);
                return sOldHtml;
            }
            catch (Exception ex)
            {
                throw new Exception("将相对路径转成网站根路径形式异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 安装静态页
        /// </summary>
        /// <param name="sTemplatePath">模板路径</param>
        /// <param name="sDestPath">目标文件路径</param>
        /// <param name="iCacheTimeSpan">缓存时间</param>
        public void InstallPage(string sTemplatePath, string sDestPath, int iCacheTimeSpan)
        {
            string sSkinName = "";
            // The skin name is the text before the first "/", so "default/index.html" gives
            // "default"; a non-empty path with no "/" makes Substring throw.
            if (sTemplatePath.Length > 0)
            {
                sSkinName = sTemplatePath.Substring(0, sTemplatePath.IndexOf("/"));
            }
            // When the template file is missing, this message becomes the page content and is
            // still written to the destination.
            string sContent = "找不到模板：" + sRootPath + "Template/" + sTemplatePath;
            if (File.Exists(HttpContext.Current.Server.MapPath(sRootPath + "Template/" + sTemplatePath)))
            {
                // Templates are read, and pages later written, using the GB2312 encoding.
                sContent = File.ReadAllText(HttpContext.Current.Server.MapPath(sRootPath + "Template/" + sTemplatePath), Encoding.GetEncoding("gb2312"));
                //修改图片、JS、CSS等相对路径
                sContent = TransformPath(sContent, sSkinName);
                //判断是否有Just引入标记，没有添加
                if (!Regex.IsMatch(sContent, @"<%@\s+Register\s+Assembly=""JalbeDexKenel""\s+Namespace=""Just\.CmsKenel\.WebControls""\s+TagPrefix=""Just""\s+%>", RegexOptions.IgnoreCase))
                {
                    // Added only when that exact registration directive is absent, so content that
                    // already registers the controls gets no duplicate.
                    sContent = @"<%@ Register Assembly=""JalbeDexKenel"" Namespace=""Just.CmsKenel.WebControls"" TagPrefix=""Just"" %>" + "\r\n" + sContent;
                }
                //扩展新建页面缓存时间
                if (iCacheTimeSpan > 0)
                {
                    // OutputCache Duration is in seconds, so a span of 5 becomes Duration="300";
                    // zero or negative spans add no directive. Prepending after the register line
                    // puts this directive first.
                    sContent = @"<%@ OutputCache Duration=""" + Convert.ToString(iCacheTimeSpan * 60) + @""" VaryByParam=""RefreshCache"" %>" + "\r\n" + sContent;
                }
                //删除服务端包含语句
                sContent = Regex.Replace(sContent, @"<!--#include.+?-->", "", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
            //生成文件
            sDestPath = HttpContext.Current.Server.MapPath(sDestPath);
            //如果还没有目标目录则建立之
            if (!Directory.Exists(Path.GetDirectoryName(sDestPath)))
            {
                // Missing folders, such as a new channel's BuildCatalog folder, are created
                // together with any missing parents.
                Directory.CreateDirectory(Path.GetDirectoryName(sDestPath));
            }
            // Any existing file at the destination is overwritten.
            File.WriteAllText(sDestPath, sContent, Encoding.GetEncoding("gb2312"));
        }
    }
}
