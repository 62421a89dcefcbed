/*
 * Turns a skin template file into a page written to disk, rewriting its contents along the way.
 * InstallPage checks that the template path resolves inside the Template directory and reads it
 * with the configured encoding. It passes the text through TransformPath, prepends a control
 * registration directive and an optional output cache directive, strips include comments, and
 * writes the result, creating the target directory if needed. TransformPath makes relative asset
 * references root-based and stamps the skin name onto each custom control tag. A missing template
 * still produces a page, holding a not-found message.
 */
using System;
using System.Text;
using Just.DataBase;
using System.IO;
using Just.Web;
using System.Text.RegularExpressions;
using System.Web;


namespace Just.CmsKenel.DAL.Utility
{
    /// <summary>
    /// 页面生成设置
    /// </summary>
    public class JcPageSettingRecord : JcRecord
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="iID"></param>
        public JcPageSettingRecord(int iID)
        {
            JKeyValue = iID;
            JTableName = "JT_PageSetting";
        }

        /// <summary>
        /// 装换HTML静态路径,最后产生可以使用的路径地址
        /// </summary>
        /// <param name="sOldHtml"></param>
        /// <param name="sSkinName"></param>
        /// <returns></returns>
        public static string TransformPath(string sOldHtml, string sSkinName)
        {
            // Two regex passes run in order, asset paths first and then control tags; any failure
            // is rethrown as a plain Exception carrying only the inner message.
            try
            {
                //将css、js、gif、jpg、png等相对路径转成以网站根路径形式
                sOldHtml = Regex.Replace(sOldHtml, @"[^<>\s""'(]+?\.(gif|jpg|css|js|png|htc|shtml|inc|xml|swf|mp3|wma|aspx)", delegate(Match mtUrl)
                {
                    //如果正则匹配成功
                    string sReValue = "";
                    if (mtUrl.Success)
                    {
                        sReValue = mtUrl.Value;
                        //不以 http:// 开头,不以/开头,则假设为相对路径
                        if (!Regex.IsMatch(mtUrl.Value, @"^(\w+://|[/\\]).+$", RegexOptions.Compiled | RegexOptions.IgnoreCase))
                        {
                            //去掉里面的../ ..\
                            sReValue = Regex.Replace(mtUrl.Value, @"\.\.[/\\]", "", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                            //判断不同的调用方式
                            if (sReValue.EndsWith("aspx"))
                            {
                                // Pages resolve against the site root rather than the skin folder.
                                sReValue = JcGlobalMessage.GetMessage().RootPath + sReValue;
                            }
                            else
                            {
                                sReValue = JcGlobalMessage.GetMessage().RootPath + "Template/" + sSkinName + "/" + sReValue;
                            }
                        }
                    }
                    return sReValue;

                }, RegexOptions.Compiled | RegexOptions.IgnoreCase);

                // Only tags whose name starts with Jc and that carry at least one quoted attribute
                // match; they are rebuilt with SkinName appended after the existing attributes,
                // and the closing tag must repeat the same name. Tags without attributes pass
                // through unchanged.
                sOldHtml = Regex.Replace(sOldHtml, @"<Just:(?<ControlName>Jc\w+)\s+(?<Properties>(\w+\s*=\s*"".*?"")+)>(?<TemplateHtml>[\s\S]*?)</Just:\k<ControlName>\s*>", delegate(Match match)
                {
                    //如果正则匹配成功
                    if (match.Success)
                    {
                        StringBuilder oControl = new StringBuilder();

                        oControl.Append("<Just:");
                        oControl.Append(match.Groups["ControlName"].Value);
                        oControl.Append(" ");
                        oControl.Append(match.Groups["Properties"].Value);
                        oControl.AppendFormat(" SkinName=\"{0}\"", sSkinName);
                        oControl.Append(">");
                        oControl.Append(match.Groups["TemplateHtml"].Value);
                        oControl.Append("</Just:");
                        oControl.Append(match.Groups["ControlName"].Value);
                        oControl.Append(">");
                        return oControl.ToString();
                    }
                    else
                        return match.Value;
                }, RegexOptions.Compiled | RegexOptions.IgnoreCase);

                return sOldHtml;
            }
            catch (Exception ex)
            {
                throw new Exception("将相对路径转成网站根路径形式异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 生成页面
        /// </summary>
        /// <param name="sTemplatePath">模板路径</param>
        /// <param name="sDestPath">目标页面</param>
        /// <param name="iCacheTimeSpan">缓存时间(不建议使用)</param>
        public static void InstallPage(string sTemplatePath, string sDestPath, int iCacheTimeSpan)
        {
            // The skin name is the first path segment, so "Blue/Index.htm" gives "Blue"; a
            // non-empty path with no slash makes IndexOf return -1 and Substring throw.
            string sSkinName = "";
            if (sTemplatePath.Length > 0)
            {
                sSkinName = sTemplatePath.Substring(0, sTemplatePath.IndexOf("/"));
            }

            //模板须位于模板目录内
            string sTemplateRoot = Path.GetFullPath(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Both sides are made absolute so ../ segments are resolved before comparing, and the
            // case is ignored. The trailing separator on both sides stops a sibling folder such as
            // TemplateOld from passing the prefix test, while the root itself still passes.
            if (!(Path.GetFullPath(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/" + sTemplatePath)) + Path.DirectorySeparatorChar).StartsWith(sTemplateRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("模板路径必须位于模板目录内", "sTemplatePath");
            }

            // This message is what gets written as the page when the template file does not exist.
            string sContentHtml = "找不到模板：" + JcGlobalMessage.GetMessage().RootPath + "Template/" + sTemplatePath;

            //如果模板存在
            if (File.Exists(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/" + sTemplatePath)))
            {
                //读文件
                sContentHtml = File.ReadAllText(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/" + sTemplatePath), Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));

                //修改相对路径
                sContentHtml = TransformPath(sContentHtml, sSkinName);

                //判断使用标签库是否在页首添加了声明
                if (!Regex.IsMatch(sContentHtml, @"<%@\s+Register\s+Assembly=""JalbeDexKenel""\s+Namespace=""Just\.CmsKenel\.WebControls""\s+TagPrefix=""Just""\s+%>", RegexOptions.IgnoreCase))
                {
                    //否则，增加一个标签库声明
                    sContentHtml = "<%@ Register Assembly=\"JalbeDexKenel\" Namespace=\"Just.CmsKenel.WebControls\" TagPrefix=\"Just\" %>\r\n" + sContentHtml;
                }

                //增加静态缓存时间
                if (iCacheTimeSpan > 0)
                {
                    // The setting is in minutes and the directive takes seconds, so 5 becomes
                    // Duration="300"; the cache varies on the RefreshCache query parameter.
                    sContentHtml = "<%@ OutputCache Duration=\"" + Convert.ToString(iCacheTimeSpan * 60) + "\" VaryByParam=\"RefreshCache\" %>\r\n" + sContentHtml;
                }

                //去除在模板中包含的所有过程include
                sContentHtml = Regex.Replace(sContentHtml, "<!--#include.+?-->", "", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }

            // The destination is a virtual path mapped through the current request, so an
            // HttpContext is required here as well.
            sDestPath = HttpContext.Current.Server.MapPath(sDestPath);

            if (!Directory.Exists(Path.GetDirectoryName(sDestPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sDestPath));
            }

            // WriteAllText overwrites an existing page, using the same configured encoding that
            // was used for reading the template.
            File.WriteAllText(sDestPath, sContentHtml, Encoding.GetEncoding(JcGlobalMessage.GetMessage().DefaultEncoding));
        }

    }
}
