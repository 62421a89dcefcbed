/*
 * Lists the skins found under the Template folder and, when the query string has type=setSkin,
 * installs one of them as the site's current skin. Installing reads that skin's
 * TemplateType.config, which maps channel directories to target files and default templates, and
 * installs each template file that exists through JcPageSettingRecord.InstallPage into the
 * channel's publish folder. It then records the skin name both in the in-memory JcGlobalMessage
 * and in CmsSetting.config. Before the config is read, every skin folder that has no TemplateType
 * folder of its own gets a copy of the current skin's config. A separate routine copies template
 * files into www/<skin>/aspx/ and rewrites relative resource links into root-based paths along the
 * way.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using System.Collections.Generic;
using System.IO;
using Just.IO;
using Just.Web;
using Just.CmsKenel.Model;
using System.Xml;
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace RalviRio.Admin
{
    public class Admin_Skin : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Panel pnlSkinList;
        protected DataList dlSkinList;

        /// <summary>
        /// 加载模板
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Called on every request, postbacks included, before the query string is read.
            CheckAdminPage("");
            // Everything below runs only on the first request; a postback does nothing further
            // here.
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    /********************风格管理***********************/
                    case "setSkin":
                        // Install runs before the list is built, so the list is bound after the
                        // config change; "Default" is passed as the fallback skin name.
                        InstallCurrentSkin(GetRequestString("SkinSpaceName", "Default")); //安装风格
                        InitSkinList();  //加载风格列表
                        pnlSkinList.Visible = true;
                        break;
                    // A missing or unrecognised type value just shows the list.
                    default:
                        InitSkinList();  //加载风格列表
                        pnlSkinList.Visible = true;
                        break;
                }
            }
        }

        private void InstallCurrentSkin(string sSkinSpaceName)
        {
            try
            {
                // Gets one entry per SubTemplateType element. If the config file is absent it
                // stays empty, so no pages are installed, but the skin name is still saved below.
                List<JcTemplateFileType> lstTemplateType = new List<JcTemplateFileType>();
                // Runs first so that a skin without its own TemplateType folder has a copied
                // config before the File.Exists check below.
                CheckTemplateTypeFolder(); //为没有风格类型清单的风格建立清单
                //读取风格类型清单
                string sConfigFilePath = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/TemplateType/" + sSkinSpaceName + "/TemplateType.config");
                if (File.Exists(sConfigFilePath))
                {
                    string pathXML = "TypeConfig/TemplateType";
                    XPathDocument xmlDoc = new XPathDocument(sConfigFilePath);
                    XPathNavigator nav = xmlDoc.CreateNavigator();
                    XPathExpression expr = nav.Compile(pathXML);
                    XPathNodeIterator iterator = nav.Select(expr);
                    while (iterator.MoveNext())
                    {
                        // The parent's ChannelIDir is shared by each of its SubTemplateType
                        // children; GetAttribute returns an empty string when the attribute is
                        // absent.
                        string sChannelIDir = iterator.Current.GetAttribute("ChannelIDir", "");
                        XPathNodeIterator subIterator = iterator.Current.Select("SubTemplateType");
                        while (subIterator.MoveNext())
                        {
                            JcTemplateFileType jcTemplateFileType = new JcTemplateFileType();
                            jcTemplateFileType.ChannelIDir = sChannelIDir;
                            jcTemplateFileType.TargetFile = subIterator.Current.GetAttribute("TargetFile", "");
                            jcTemplateFileType.DefaultTemplate = subIterator.Current.GetAttribute("DefaultTemplate", "");
                            lstTemplateType.Add(jcTemplateFileType);
                        }
                    }
                }

                //替换赋值当前模板到当前网站
                string sTemplatePath = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/" + sSkinSpaceName + "/");
                // The {0} placeholder is filled once per entry, giving a virtual path under
                // RootPath.
                string sPublishPath = JcGlobalMessage.GetMessage().RootPath + "{0}";
                string sFullPublishPath = "";
                foreach(JcTemplateFileType jcTemplateFileType in lstTemplateType)
                {
                    // For example, with skin "Blue", a ChannelIDir of "" or "/" gives RootPath +
                    // "www/Blue/aspx/", while "news" gives RootPath + "news/"; TargetFile is
                    // appended to either.
                    if (jcTemplateFileType.ChannelIDir == "/" || jcTemplateFileType.ChannelIDir == "")
                        sFullPublishPath = string.Format(sPublishPath, "www/" + sSkinSpaceName + "/aspx/"); //根目录页面由JcHttpModule转到这里
                    else
                        sFullPublishPath = string.Format(sPublishPath, jcTemplateFileType.ChannelIDir + "/");

                    string sDefaultTemplateFilePath = jcTemplateFileType.DefaultTemplate;
                    // sTemplatePath is a physical path and DefaultTemplate is relative to it;
                    // entries whose template file is missing are skipped without any message.
                    if (File.Exists(sTemplatePath + sDefaultTemplateFilePath))
                    {
                        // The template is named relative to the Template folder (skin/file), and
                        // the target is the virtual publish path plus TargetFile.
                        Just.CmsKenel.DAL.Utility.JcPageSettingRecord.InstallPage(sSkinSpaceName + "/" + sDefaultTemplateFilePath, sFullPublishPath + jcTemplateFileType.TargetFile, 0);
                    }
                }
                //更新当前风格空间名
                JcGlobalMessage.GetMessage().SkinName = sSkinSpaceName;
                //写入配置文件
                XmlDocument xDoc = new XmlDocument();
                // With no resolver, external resources referenced by the config file are not
                // fetched while it loads.
                xDoc.XmlResolver = null;
                // This path is built from the RootPath app setting rather than from
                // JcGlobalMessage.
                xDoc.Load(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
                XmlElement root = xDoc.DocumentElement;
                // Only the first SkinName element in the document is changed. The in-memory name
                // was already updated above, so if loading or saving fails here, memory holds the
                // new name and the file keeps the old one.
                root.GetElementsByTagName("SkinName")[0].InnerText = sSkinSpaceName;
                xDoc.Save(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
                // The skin name comes from the query string and is HTML-encoded because it is
                // placed inside markup.
                ShowResult("安装<span>[" + HttpUtility.HtmlEncode(sSkinSpaceName) + "]</span>风格成功", 1);
            }
            catch (Exception exp)
            {
                ShowResult("将<span>[" + HttpUtility.HtmlEncode(sSkinSpaceName) + "]</span>设置为当前风格时出现异常：" + exp.Message, 3);
            }
        }

        /// <summary>
        /// Copies every top-level file of Template/&lt;skin&gt;/ into www/&lt;skin&gt;/aspx/,
        /// creating that folder if needed, and reads and writes each file with the DefaultEncoding
        /// app setting. Each file's text goes through TransformPath, and then the skin name is
        /// saved in the same way as in InstallCurrentSkin.
        /// </summary>
        private void SetCurrentSkin(string sSkinSpaceName)
        {
            try
            {
                string sTemplatePath = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/" + sSkinSpaceName + "/");
                string sSaveFilePath = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "www/" + sSkinSpaceName + "/aspx/");
                if (!Directory.Exists(sSaveFilePath))
                {
                    Directory.CreateDirectory(sSaveFilePath);
                }
                //读取模板文件进行转换替换路径
                string[] sFilePathList = Directory.GetFiles(sTemplatePath, "*.*", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < sFilePathList.Length; i++)
                {
                    string sHtml = TransformPath(File.ReadAllText(sFilePathList[i], System.Text.Encoding.GetEncoding(JcWeb.GetAppSetting("DefaultEncoding"))));
                    string sFileName = JcFile.GetFileNameEx(sFilePathList[i]);
                    JcFile.CreateFile(sSaveFilePath + sFileName, sHtml, JcWeb.GetAppSetting("DefaultEncoding"));
                }
                //更新当前风格空间名
                JcGlobalMessage.GetMessage().SkinName = sSkinSpaceName;
                //写入配置文件
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
                XmlElement root = xDoc.DocumentElement;
                root.GetElementsByTagName("SkinName")[0].InnerText = sSkinSpaceName;
                xDoc.Save(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
                ShowResult("将<span>[" + sSkinSpaceName + "]</span>设置为当前风格成功", 1);
            }
            catch (Exception exp)
            {
                ShowResult("将<span>[" + sSkinSpaceName + "]</span>设置为当前风格时出现异常：" + exp.Message, 3);
            }
        }

        /// <summary>
        /// The pattern lazily matches a run of characters with no &lt;, &gt;, whitespace or quotes
        /// that ends in one of the listed extensions, ignoring case. In src="images/a.gif" the
        /// match is images/a.gif, and each match is replaced by what RelativeToRootPath returns.
        /// </summary>
        private string TransformPath(string sOldHtml)
        {
            try
            {
                return Regex.Replace(sOldHtml, @"[^<>\s""']+?\.(gif|jpg|css|js|png|htc|shtml|inc|xml|swf|mp3|wma|aspx)",
                    new MatchEvaluator(RelativeToRootPath), RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
            catch (Exception exp)
            {
                // Only the inner message is kept in the new exception.
                throw new Exception("将相对路径转成网站根路径形式异常：" + exp.Message);
            }
        }

        /// <summary>
        /// Returns the matched URL unchanged if it is already absolute. Otherwise it is made
        /// root-based: .aspx links point under RootPath, and everything else points under the
        /// skin's Template folder.
        /// </summary>
        private string RelativeToRootPath(Match mtUrl)
        {
            string strReturn = "";
            try
            {
                if (mtUrl.Success)
                {
                    strReturn = mtUrl.Value;
                    //判断是否已经是绝对路径（/开头或者http://之类的）
                    if (!Regex.IsMatch(mtUrl.Value, @"^(\w+://|[/\\]).+$", RegexOptions.Compiled |                             RegexOptions.IgnoreCase))
                    {
                        //如果是相对路径，先去掉从../开始的部分，再处理
                        strReturn = Regex.Replace(mtUrl.Value, @"\.\.[/\\]", "", RegexOptions.Compiled |                            RegexOptions.IgnoreCase);
                        // EndsWith here is case-sensitive, so a link ending in upper-case ASPX
                        // takes the template branch.
                        if (strReturn.EndsWith("aspx"))
                        {
                            // With RootPath "/", "list.aspx" becomes "/list.aspx".
                            strReturn = JcGlobalMessage.GetMessage().RootPath + strReturn;
                        }
                        else
                        {
                            // The skin comes from the query string, not from the caller's
                            // argument. With RootPath "/" and skin "Blue", "../css/s.css" becomes
                            // "/Template/Blue/css/s.css".
                            strReturn = JcGlobalMessage.GetMessage().RootPath + "Template/" + GetRequestString("SkinSpaceName", "Default") + "/" + strReturn;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception("转换路径<span>[" + mtUrl.Value + "]</span>时出现异常：" + exp.Message);
            }
            return strReturn;
        }

        /// <summary>
        /// 列出所有风格列表
        /// </summary>
        private void InitSkinList()
        {
            try
            {
                // Each row describes one skin folder and is bound to dlSkinList.
                DataTable dtSkinList = new DataTable();
                dtSkinList.Columns.Add("SkinSpaceName", typeof(System.String));
                dtSkinList.Columns.Add("SkinName", typeof(System.String));
                dtSkinList.Columns.Add("CurrVersion", typeof(System.String));
                dtSkinList.Columns.Add("SkinImage", typeof(System.String));
                dtSkinList.Columns.Add("Description", typeof(System.String));
                dtSkinList.Columns.Add("ReleaseTime", typeof(System.DateTime));
                dtSkinList.Columns.Add("Author", typeof(System.String));
                dtSkinList.Columns.Add("AuthorMail", typeof(System.String));
                dtSkinList.Columns.Add("AuthorUrl", typeof(System.String));

                // Every subfolder of Template/ is treated as a skin and must contain a
                // SkinConfig.config with all the nodes read below. A missing file or node throws,
                // and the catch then reports it, so one bad folder stops the whole list from being
                // bound.
                string[] sSkinConfigFileList = Directory.GetDirectories(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"));
                for (int i = 0; i < sSkinConfigFileList.Length; i++)
                {
                    DataRow drSkinVersionLog = dtSkinList.NewRow();
                    XPathDocument docXML = new XPathDocument(sSkinConfigFileList[i] + "/SkinConfig.config");
                    XPathNavigator nav = docXML.CreateNavigator();
                    // The folder name is the key passed back as SkinSpaceName when a skin is
                    // installed.
                    drSkinVersionLog["SkinSpaceName"] = Path.GetFileName(sSkinConfigFileList[i]);
                    drSkinVersionLog["SkinName"] = nav.SelectSingleNode("Skin/SkinName");
                    drSkinVersionLog["CurrVersion"] = nav.SelectSingleNode("Skin/CurrVersion").Value;
                    // The {RootPath} token in the image path is replaced with the site's root
                    // path.
                    drSkinVersionLog["SkinImage"] = nav.SelectSingleNode("Skin/SkinImage").Value.Replace("{RootPath}", JcGlobalMessage.GetMessage().RootPath);
                    drSkinVersionLog["Description"] = nav.SelectSingleNode("Skin/Description").Value;
                    // The date text is parsed with the current culture's rules.
                    drSkinVersionLog["ReleaseTime"] = Convert.ToDateTime(nav.SelectSingleNode("Skin/ReleaseTime").Value);
                    drSkinVersionLog["Author"] = nav.SelectSingleNode("Skin/Author").Value;
                    drSkinVersionLog["AuthorMail"] = nav.SelectSingleNode("Skin/AuthorMail").Value;
                    drSkinVersionLog["AuthorUrl"] = nav.SelectSingleNode("Skin/AuthorUrl").Value;
                    dtSkinList.Rows.Add(drSkinVersionLog);
                }
                dlSkinList.DataSource = dtSkinList;
                dlSkinList.DataBind();
            }
            catch (Exception exp)
            {
                ShowResult("载入风格列表时出现异常:" + exp.Message, 3);
            }
        }

        /// <summary>
        /// Gives every skin folder under Template/ that has no matching folder under
        /// Config/TemplateType/ a copy of the current skin's TemplateType.config.
        /// </summary>
        private void CheckTemplateTypeFolder()
        {
            string[] skinList = Directory.GetDirectories(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"));
            string[] typeList = Directory.GetDirectories(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/TemplateType/"));
            List<string> noTypeItemSkins = new List<string>();
            foreach (string skin in skinList)
            {
                string skinName = Path.GetFileName(skin);
                bool exsits = false;
                foreach(string type in typeList)
                {
                    string typeName = Path.GetFileName(type);
                    // Folder names are matched without regard to case, so "blue" and "Blue" count
                    // as the same skin.
                    if (skinName.Equals(typeName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        exsits = true;
                        break;
                    }
                }
                if (!exsits)
                {
                    noTypeItemSkins.Add(skinName);
                }
            }
            // The source is the config of the skin that is current before the install. For
            // example, if the current skin is "Default" and a new folder "Blue" has no config
            // folder, Default's file is copied to Config/TemplateType/Blue/.
            string templateTypeConfigFile = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/TemplateType/" + JcGlobalMessage.GetMessage().SkinName + "/TemplateType.config");
            foreach (string noSkin in noTypeItemSkins)
            {
                string skinName = noSkin;
                string targetFolder = Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/TemplateType/" + skinName + "/");
                // The folder should not already exist, since the skin was not found in typeList.
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }
                string targetFile = targetFolder + "TemplateType.config";
                // Overwrites any existing file. If the current skin has no config, File.Copy
                // throws, and the exception reaches the catch in InstallCurrentSkin.
                File.Copy(templateTypeConfigFile,targetFile,true);
            }
        }
    }
}
