/*
 * Rebuilds the per-channel admin configuration from the current channel list when the page is
 * requested with action "repaire". Page_Load hands off to RepairChannel. RepairChannel reloads the
 * channels, clears the module channel entries and deletes the LayFull layout files through
 * CleanConfigDirectory. Then, for each channel, it appends a filled-in node to menu.config,
 * replaces that channel's node in every TemplateType subfolder config, and copies a
 * module-specific layout template to a per-channel file. Each file is saved as soon as its step
 * finishes, so an exception leaves earlier channels repaired and later ones untouched, and is only
 * logged.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Collections.Generic;
using Just.CmsKenel;
using Just.CmsKenel.Model;
using Just.Utility;
using Just.Web;
using Just.IO;

namespace RalviRio.Admin
{
    public class Admin_ChannelRepair : JcPage
    {
        protected HtmlForm form1;

        /// <summary>
        /// Any action other than the exact string "repaire", including a missing one, falls through
        /// the switch and the page does nothing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = this.GetRequestString("action", "");

            switch (action)
            {

                case "repaire":
                    RepairChannel();
                    break;
            }
        }

        private void RepairChannel()
        {
            try
            {
                // The list is reloaded before it is read on the next line, so the repair works
                // from the current channel data and not from an older cached copy.
                JcChannelProvider.Current.ReloadChannelList();

                List<JcChannelInfo> channelList = JcChannelProvider.Current.ChannelList;

                JcModuleConfig.RemoveAllChannel();

                // This has to run before the loop, because the loop recreates one layout file per
                // channel in the same folder that is cleared here.
                CleanConfigDirectory();

                // The menu.config and template files are read again on every pass, so each
                // channel's node is appended to a document that already holds the nodes added by
                // earlier passes.
                foreach (JcChannelInfo channel in channelList)
                {
                    //初始化修改频道菜单
                    string sSortNum = Convert.ToString(JcModuleConfig.GetMaxSortNumber() + 1);
                    XmlDocument xd = new XmlDocument();
                    string tagetPath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");
                    xd.Load(tagetPath);
                    XmlNode root = xd.SelectSingleNode("Modules");
                    XmlDocumentFragment xf = xd.CreateDocumentFragment();
                    string nodeTemplate = File.ReadAllText(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "/Config/NodeTemplate/Template.htm"), Encoding.GetEncoding(JcWeb.GetAppSetting("DefaultEncoding")));
                    // ModuleID picks a tagged section of the template: 0 for article, 1 for soft,
                    // 2 for pictrue. With any other value nodeTemplate stays the whole template
                    // file.
                    switch (channel.ModuleID.ToString())
                    {
                        case "0":
                            nodeTemplate = JcString.ReadSignT("article", nodeTemplate);
                            break;
                        case "1":
                            nodeTemplate = JcString.ReadSignT("soft", nodeTemplate);
                            break;
                        case "2":
                            nodeTemplate = JcString.ReadSignT("pictrue", nodeTemplate);
                            break;
                    }

                    // KeyID and ChannelID both get the channel ID. For example, channel 12 with
                    // sort number "6" fills {Just:KeyID} and {Just:ChannelID} with "12" and
                    // {Just:SortNum} with "6".
                    nodeTemplate = nodeTemplate.Replace("{Just:KeyID}", channel.ChannelID.ToString());
                    nodeTemplate = nodeTemplate.Replace("{Just:SortNum}", sSortNum);
                    nodeTemplate = nodeTemplate.Replace("{Just:ChannelID}", channel.ChannelID.ToString());

                    nodeTemplate = nodeTemplate.Replace("{Just:Title}", System.Security.SecurityElement.Escape(channel.Title));
                    nodeTemplate = nodeTemplate.Replace("{Just:ItemName}", System.Security.SecurityElement.Escape(channel.ItemName));

                    // Setting InnerXml parses the filled-in template. The title and item name are
                    // XML-escaped before substitution.
                    xf.InnerXml = nodeTemplate;
                    root.AppendChild(xf);
                    xd.Save(tagetPath);

                    #region 修改模板分类菜单
                    // The same Template.htm is read a second time because nodeTemplate has already
                    // been cut down and filled in for the menu node.
                    string typeTemplateNode = File.ReadAllText(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "/Config/NodeTemplate/Template.htm"), Encoding.GetEncoding(JcWeb.GetAppSetting("DefaultEncoding")));

                    // All three known modules set the same page names, and an unknown module
                    // leaves them empty.
                    string targetIndex = "";
                    string targetList = "";
                    string targetView = "";

                    switch (channel.ModuleID.ToString())
                    {
                        case "0":
                            typeTemplateNode = JcString.ReadSignT("templatetype_article", typeTemplateNode);
                            targetIndex = "Index.aspx";
                            targetList = "List.aspx";
                            targetView = "View.aspx";
                            break;
                        case "1":
                            typeTemplateNode = JcString.ReadSignT("templatetype_soft", typeTemplateNode);
                            targetIndex = "Index.aspx";
                            targetList = "List.aspx";
                            targetView = "View.aspx";
                            break;
                        case "2":
                            typeTemplateNode = JcString.ReadSignT("templatetype_pictrue", typeTemplateNode);
                            targetIndex = "Index.aspx";
                            targetList = "List.aspx";
                            targetView = "View.aspx";
                            break;
                    }

                    typeTemplateNode = typeTemplateNode.Replace("{Just:Module}", channel.ModuleID.ToString());
                    typeTemplateNode = typeTemplateNode.Replace("{Just:Title}", System.Security.SecurityElement.Escape(channel.Title));
                    typeTemplateNode = typeTemplateNode.Replace("{Just:ChannelID}", channel.ChannelID.ToString());
                    typeTemplateNode = typeTemplateNode.Replace("{Just:ChannelIDir}", channel.Catalog);
                    typeTemplateNode = typeTemplateNode.Replace("{Just:TargetIndex}", targetIndex);
                    typeTemplateNode = typeTemplateNode.Replace("{Just:TargetList}", targetList);
                    typeTemplateNode = typeTemplateNode.Replace("{Just:TargetView}", targetView);

                    // Each subfolder of Config/TemplateType is handled separately, so every
                    // folder's TemplateType.config gets its own copy of this channel's node.
                    string[] subdir = Directory.GetDirectories(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/TemplateType/"));

                    foreach (string dir in subdir)
                    {
                        // The folder name, e.g. ".../TemplateType/Blue" gives "Blue".
                        string typedir = Path.GetFileName(dir);
                        XmlDocument xmlTemplateType = new XmlDocument();
                        string targetTemplateTypePath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/TemplateType/" + typedir + "/TemplateType.config");

                        xmlTemplateType.Load(targetTemplateTypePath);
                        XmlNode rootTemplateType = xmlTemplateType.SelectSingleNode("TypeConfig");
                        //先去掉该频道原有的节点,重复修复时不会重复添加
                        XmlNode oldTemplateType = rootTemplateType.SelectSingleNode("TemplateType[@ChannelID='" + channel.ChannelID + "']");
                        if (oldTemplateType != null) rootTemplateType.RemoveChild(oldTemplateType);

                        XmlDocumentFragment xfTemplateType = xmlTemplateType.CreateDocumentFragment();
                        // Assigning InnerXml parses the filled-in text, so malformed markup throws
                        // here and ends the whole repair through the catch.
                        xfTemplateType.InnerXml = typeTemplateNode;

                        // The new node is appended after any removal above, so repeated repairs
                        // leave one node per channel in each folder.
                        rootTemplateType.AppendChild(xfTemplateType);
                        xmlTemplateType.Save(targetTemplateTypePath);
                    }

                    #endregion

                    #region 重建布局文件
                    string layTemplatePath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/LayTemplate/");
                    string layTemplateFile = "";
                    string layFilePath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/");
                    string layFileFile = "";

                    // The template name and the output name are chosen together. For example,
                    // module 1 and channel 7 copy SoftWareSettingTemplate.config to
                    // SoftWareSetting_7.config.
                    switch (channel.ModuleID.ToString())
                    {
                        case "0":
                            layTemplateFile = "ArticleSettingTemplate.config";
                            layFileFile = "ArticleSetting_" + channel.ChannelID + ".config";
                            break;
                        case "1":
                            layTemplateFile = "SoftWareSettingTemplate.config";
                            layFileFile = "SoftWareSetting_" + channel.ChannelID + ".config";
                            break;
                        case "2":
                            layTemplateFile = "PictrueSettingTemplate.config";
                            layFileFile = "PictrueSetting_" + channel.ChannelID + ".config";
                            break;
                        // With an unlisted module both names stay empty, so the read below targets
                        // the LayTemplate folder itself and throws, which ends the repair through
                        // the catch.
                        default:
                            break;
                    }

                    // Unlike the menu templates, which use the DefaultEncoding setting, the layout
                    // template is always read as UTF-8, and the per-channel copy is written as
                    // UTF-8 too.
                    string fileTemplateContent = File.ReadAllText(layTemplatePath + layTemplateFile, Encoding.GetEncoding("UTF-8"));
                    JcFile.CreateFile(layFilePath + layFileFile, fileTemplateContent, "UTF-8");

                    #endregion
                }



            }
            catch (Exception ex)
            {
                // The exception is logged with level 3 and not rethrown, so the request completes
                // normally. Files saved before the failure are not rolled back.
                WriteLog("修复频道菜单过程中出现错误：<span>" + ex.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 清空Config/AdminLayout/LayFull下的所有*.config布局文件
        /// </summary>
        private string[] CleanConfigDirectory()
        {
            // TopDirectoryOnly limits deletion to the generated per-channel files, leaving the
            // LayTemplate subfolder and the source templates in it intact.
            string[] fileList = Directory.GetFiles(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/AdminLayout/LayFull/"), "*.config", SearchOption.TopDirectoryOnly);

            for (int i = 0; i < fileList.Length; i++)
            {
                if (File.Exists(fileList[i]))
                {
                    File.Delete(fileList[i]);
                }
            }
            // The returned array lists the paths found before deletion, and RepairChannel ignores
            // it.
            return fileList;
        }


    }
}
