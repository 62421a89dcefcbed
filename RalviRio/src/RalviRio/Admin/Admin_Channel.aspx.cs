/*
 * Admin page that lists, adds, edits, deletes and repairs content channels. On a first load,
 * Page_Load uses the type query value to choose between the channel list and the edit form, and
 * may load a record or reinstall templates. Postbacks then reach btnSaveChannel_Click (AddChannel
 * when ChannelID is "0", EditChannel otherwise), dlChannel_ItemCommand for deletion, or
 * lbtnRepair_Click for RepairChannel. Adding a channel inserts a database row, appends a node
 * built from a template to menu.config, copies a layout config named from the module and new ID,
 * grants channel power and installs Index, List and View pages under the catalog. RepairChannel
 * matches the channel list against those layout files and menu entries, deleting extras and
 * recreating missing ones. Page_Load sets sChannelID on every request, and the event handlers read
 * it after that.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Just.Web;
using Just.CmsKenel.DAL.Channel;
using System.IO;
using Just.CmsKenel;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;
using Just.Utility;
using Just.IO;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;
using System.Web.UI.WebControls;
using Just.DataBase;
using Just.CmsKenel.DAL.Utility;
using System.Xml;

namespace RalviRio.Admin
{
    public partial class Admin_Channel1 : JcPage
    {
        /// <summary>
        /// Channel ID from the query string as text, with "0" passed as the default. It is set on
        /// every Page_Load and read by btnSaveChannel_Click to choose between add and edit, and by
        /// EditChannel as the record to update.
        /// </summary>
        string sChannelID;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckAdminPage("");
            sChannelID = GetRequestString("ChannelID", "0");
            sCurrentSkinSpaceName = JcGlobalMessage.GetMessage().SkinName;
            

            // The panel switch runs only on a first load. If it also ran on postback, the edit
            // branch would refill the form from the database before the save handler read what the
            // user typed.
            if (!IsPostBack)
            {
                // Values handled: "add" shows a blank form, "edit" fills the form from the record,
                // "update" reinstalls the three page templates and then lists, "success" lists
                // with the note panel, and "del" does nothing here because deletion goes through
                // dlChannel_ItemCommand. Any other value, including none, shows the list.
                switch (Request.QueryString["type"])
                {
                    case "add": //添加频道
                        this.pnlChannelInfo.Visible = true;
                        this.pnlChannelList.Visible = false;
                        break;

                    case "edit": //修改频道
                        LoadChannelInfo();
                        this.pnlChannelInfo.Visible = true;
                        this.pnlChannelList.Visible = false;
                        break;

                    case "update":
                        // A non-numeric ChannelID makes Convert.ToInt32 throw here, and Page_Load
                        // has no catch around it.
                        UpdateChannelTemplate(Convert.ToInt32(sChannelID));
                        LoadChannelList();
                        this.pnlChannelList.Visible = true;
                        this.pnlChannelInfo.Visible = false;
                        break;

                    case "del": //删除
                        break;

                    case "success":
                        LoadChannelList();
                        this.pnlChannelList.Visible = true;
                        this.pnlChannelInfo.Visible = false;
                        this.pnlNote.Visible = true;
                        break;
                    default:
                        LoadChannelList();
                        this.pnlChannelList.Visible = true;
                        this.pnlChannelInfo.Visible = false;
                        break;

                }



            }



        }

        /// <summary>
        /// 载入频道列表
        /// </summary>
        void LoadChannelList()
        {
            try
            {
                // Lists only ModuleID 0, 1 and 2, the three modules that AddChannel and
                // RepairChannel build menus and layout files for. Rows are sorted newest first,
                // and equal times are broken by the higher ID.
                JcChannelRSet oRSet = new JcChannelRSet();
                oRSet.AllowPaging = false;//不用分页显示
                oRSet.PageSize = 20;
                // Convert.ToInt32 turns a missing Page value (null) into 0.
                oRSet.Page = Convert.ToInt32(Request.QueryString["Page"]);
                oRSet.LoadWith("ModuleID in (0,1,2)", " createtime desc,id desc");
                dlChannel.DataSource = oRSet.DataSource;
                dlChannel.DataBind();
            }
            catch (Exception e)
            {
                // On failure the error is logged and dlChannel stays unbound, so the list panel
                // shows no rows instead of an error page.
                WriteLog("载入频道列表过程中出现错误：<span>" + e.Message + "</span>",3);
            }
        }

        /// <summary>
        /// 加载频道属性
        /// </summary>
        void LoadChannelInfo()
        {
            try
            {
                // Reads ChannelID straight from the query string; a missing value converts to 0.
                // If no row is found (EOF), the form stays blank.
                JcChannelRecord oCR = new JcChannelRecord(Convert.ToInt32(Request.QueryString["ChannelID"]));
                oCR.FillTable();
                if (!oCR.EOF)
                {
                    // Catalog, module and the root checkbox are locked in edit mode. AddChannel
                    // names the layout config and chooses the menu node section from the module,
                    // and installs pages under the catalog.
                    this.txtCatalog.Enabled = false;
                    this.ddlModule.Enabled = false;
                    this.chkRoot.Disabled = true;
                    // hidTitle keeps the loaded title so EditChannel can detect a rename and
                    // update the menu entry through JcModuleConfig.UpdateChannel.
                    this.txtTitle.Text = this.hidTitle.Value = oCR["Title"].ToString();
                    this.txtCatalog.Text = oCR["BuildCatalog"].ToString();
                    this.txtDesc.Text = oCR["Description"].ToString();
                    this.ddlModule.SelectedValue = oCR["ModuleID"].ToString();
                    // hidItemName plays the same role for the item name; a change to either value
                    // triggers the menu update in EditChannel.
                    this.hidItemName.Value = this.txtItemName.Text = oCR["ItemName"].ToString();
                    this.txtItemUnit.Text = oCR["ItemUnit"].ToString();


                    //样式,规则设置
                    this.raHTML.SelectedValue = oCR["IsCreateHtml"].ToString();
                    // Setting SelectedValue to a value that is not among a list's items throws.
                    // The catch then logs it, and every field after that point stays unfilled.
                    this.raListStruct.SelectedValue = oCR["SListStructure"].ToString();
                    this.raViewStrcut.SelectedValue = oCR["SViewStructure"].ToString();
                    this.raListRule.SelectedValue = oCR["SListNameRule"].ToString();
                    this.raClassListRule.SelectedValue = oCR["SClassListNameRule"].ToString();
                    this.raViewRule.SelectedValue = oCR["SViewNameRule"].ToString();
                    this.raExList.SelectedValue = oCR["ExtendList"].ToString();
                    this.raExIndex.SelectedValue = oCR["ExtendIndex"].ToString();
                    this.raExView.SelectedValue = oCR["ExtendView"].ToString();
                    this.txtPageSize.Text = oCR["PageSize"].ToString();
                    this.txtClassPageSize.Text = oCR["ClassPageSize"].ToString();

                    //模板文件名
                    this.txtIndexTemplate.Text = oCR["IndexTemplate"].ToString();
                    this.txtListTemplate.Text = oCR["ListTemplate"].ToString();
                    this.txtViewTemplate.Text = oCR["ViewTemplate"].ToString();
                    
                }
            }
            catch (Exception e)
            {
                WriteLog("初始化频道编辑窗口过程中出现错误：<span>" + e.Message + "</span>",3);
            }
        }


        /// <summary>
        /// 增加新的频道
        /// </summary>
        void AddChannel()
        {
            try
            {
                JcChannelRecord oCR = null;
                // Record 0 is opened and filled to get a row whose fields are set below and then
                // inserted as a new channel.
                oCR = new JcChannelRecord(0);
                oCR.FillTable();

                //时间设置
                DateTime dt = DateTime.Now;
                oCR["CreateTime"] = dt;
                oCR["UpdateTime"] = dt;

              
                oCR["Title"] = txtTitle.Text.Trim();
                oCR["ModuleID"] = Convert.ToInt32(ddlModule.SelectedValue);
                oCR["Description"] = this.txtDesc.Text.Trim(); ;
                oCR["ItemName"] = this.txtItemName.Text.Trim();
                oCR["ItemUnit"] = this.txtItemUnit.Text.Trim();

                string sCatalog= this.txtCatalog.Text.Trim();
                // When chkRoot is checked the stored BuildCatalog is empty. sCatalog still holds
                // the typed text, which is used for the checks below, and txtCatalog.Text is used
                // for the install paths further down.
                if (!chkRoot.Checked)
                    oCR["BuildCatalog"] = sCatalog;
                else
                    oCR["BuildCatalog"] = "";



                //---验证目录是否唯一
                if (sCatalog != "")
                {
                    // Single quotes are doubled for the SQL literal, so a catalog a'b is compared
                    // as 'a''b'. Any existing row with the same BuildCatalog stops the add.
                    int hav = JcDbFactory.ExecuteScalar("select count(*) from JT_Channel where BuildCatalog ='" + sCatalog.Replace("'", "''") + "'");
                    if (hav > 0)
                    {
                        JcMessageBox.Show(this, this.txtCatalog.Text.Trim() + " 目录已存在");
                        // Returning here, before Insert, means nothing is written for a duplicate
                        // catalog.
                        return;
                    }
                }

                // Reserved top-level names. The comparison lowercases the input and matches whole
                // names only, so "Admin" is rejected, while "admin/x" passes this list and is left
                // to IsCatalogInRoot.
                string[] oCatalogs = {"admin", "html", "list", "template", "www", "config", "js","memeber",
                "skin","webcontrols","plugin","upfile"};//目录限制
                bool isCatalog = false;

                foreach (string s in oCatalogs)
                {
                    if (s == sCatalog.ToLower())
                    {
                        isCatalog = true;
                        break;
                    }
                }

                // An empty catalog skips the root check. A non-empty one must resolve strictly
                // below the site root, as IsCatalogInRoot computes it.
                if (isCatalog || (sCatalog != "" && !IsCatalogInRoot(sCatalog)))
                {
                    JcMessageBox.Show(this, sCatalog + " 目录名非法");
                    return;
                }

                //模板文件
                oCR["IndexTemplate"] = this.txtIndexTemplate.Text;
                oCR["ListTemplate"] = this.txtListTemplate.Text;
                oCR["ViewTemplate"] = this.txtViewTemplate.Text;

                //样式,规则设置
                oCR["IsCreateHtml"] = raHTML.SelectedValue;
                oCR["SListStructure"] = raListStruct.SelectedValue;
                oCR["SViewStructure"] = raViewStrcut.SelectedValue;
                oCR["SListNameRule"] = raListRule.SelectedValue;
                oCR["SClassListNameRule"] = raClassListRule.SelectedValue;
                oCR["SViewNameRule"] = raViewRule.SelectedValue;
                oCR["ExtendList"] = raExList.SelectedValue;
                oCR["ExtendIndex"] = raExIndex.SelectedValue;
                oCR["ExtendView"] = raExView.SelectedValue;
                // Non-numeric or empty page sizes make Convert.ToInt32 throw. The outer catch logs
                // the error, and because Insert comes later no row is added.
                oCR["PageSize"] = Convert.ToInt32(txtPageSize.Text.Trim());
                oCR["ClassPageSize"] = Convert.ToInt32(txtClassPageSize.Text.Trim());


                oCR.Insert();
                ShowResult("成功添加频道：<span>[" + this.txtTitle.Text + "]</span>");

                //查询出自动增量字段ID
                int keyID = JcDbFactory.ExecuteScalar("select top 1 ID from JT_Channel order by id desc");

                #region 修改菜单模板
                //使用xml操作，添加菜单节点，然后保存
                //先取序号:GetMaxSortNumber把后面的模块顺延并保存menu.config,须在载入之前
                string sSortNum = Convert.ToString(JcModuleConfig.GetMaxSortNumber() + 1);
                XmlDocument webConfig = new XmlDocument();             
                string webConfigFileName = System.Web.HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");
                webConfig.Load(webConfigFileName);
                                
                // SelectSingleNode returns null when there is no Modules root element, and the
                // AppendChild below would then throw into the catch.
                XmlNode root = webConfig.SelectSingleNode("Modules");                

                XmlDocumentFragment docFragment = webConfig.CreateDocumentFragment();

                // The node template is read with the encoding named by the DefaultEncoding app
                // setting; an unknown name makes Encoding.GetEncoding throw.
                string nodeTemplate = File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath
                    (JcWeb.GetAppSetting("RootPath") + "/Config/NodeTemplate/Template.htm"), Encoding.GetEncoding(JcWeb.GetAppSetting("DefaultEncoding")));

                // Keeps only the section of the template marked for the chosen module; module 0
                // uses the block between the article markers. A module value outside 0 to 2 leaves
                // the whole template in place.
                switch (this.ddlModule.SelectedValue)
                {
                    case "0":   //文章菜单包含管理和专题管理
                        nodeTemplate = ReadSignT("article", nodeTemplate);
                        break;
                    case "1":
                        nodeTemplate = ReadSignT("soft", nodeTemplate);
                        break;

                    case "2":
                        nodeTemplate = ReadSignT("pictrue", nodeTemplate);
                        break;
                }
                // KeyID and ChannelID both receive the new ID, so a channel with ID 15 puts 15 in
                // both placeholders.
                nodeTemplate = nodeTemplate.Replace("{Just:KeyID}", keyID.ToString());
                // The sort number is one more than the channel modules' maximum, so a new menu entry
                // sorts after them. For example, a maximum of 7 gives 8.
                nodeTemplate = nodeTemplate.Replace("{Just:SortNum}", sSortNum);
                nodeTemplate = nodeTemplate.Replace("{Just:ChannelID}", keyID.ToString());
                nodeTemplate = nodeTemplate.Replace("{Just:Title}", System.Security.SecurityElement.Escape(this.txtTitle.Text.Trim()));
                nodeTemplate = Regex.Replace(nodeTemplate, @"{Just:ItemName}", System.Security.SecurityElement.Escape(this.txtItemName.Text.Trim()));

                // Setting InnerXml throws on malformed XML after placeholder substitution. The
                // title and item name are XML-escaped before substitution. This happens after the
                // channel row has already been inserted.
                docFragment.InnerXml = nodeTemplate;
                root.AppendChild(docFragment);

                // Saving rewrites menu.config in place with the new node appended under Modules.
                webConfig.Save(webConfigFileName);
                #endregion

                #region 实现动态修改菜单文件
                string configTempPath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/LayTemplate/");
                    string xmlTemplate = "";
                    string xmlPath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/");
                    string xmlfile = "";
                    // The file name is the module prefix plus "_" plus the ID, for example
                    // ArticleSetting_15.config for an article channel with ID 15. RepairChannel
                    // splits these names on '_' to match files to channels, so the format must
                    // stay in step with it.
                    switch (ddlModule.SelectedValue)
                    {
                        case "0":
                            xmlTemplate = "ArticleSettingTemplate.config";
                            xmlfile = "ArticleSetting_" + keyID + ".config";
                            break;
                        case "1":
                            xmlTemplate = "SoftWareSettingTemplate.config";
                            xmlfile = "SoftWareSetting_" + keyID + ".config";
                            break;
                        case "2":
                            xmlTemplate = "PictrueSettingTemplate.config";
                            xmlfile = "PictrueSetting_" + keyID + ".config";
                            break;
                    }

                    // If the module matched no case, xmlTemplate is empty and this read targets
                    // the template folder itself, which throws into the catch.
                    string txtDoc = System.IO.File.ReadAllText(configTempPath + xmlTemplate, Encoding.GetEncoding("UTF-8"));
                    JcFile.CreateFile(xmlPath + xmlfile, txtDoc, "UTF-8");
                    
                    #endregion


                    #region 安装频道导入模板
                    JcChannelProvider.Current.ReloadChannelList();//重新加载频道信息，用于动态菜单
                    // New channels get empty class permission strings and AddAndDelete power for
                    // both admin and member, bound to the member group of the logged-in user.
                    JcChannelPowerRecord.AddNewPowerInfo(new Just.CmsKenel.Model.JcChannelPowerInfo()
                    {
                        AdminClassAdd = "",//设置分类权限
                        AdminClassAudit = "",
                        AdminClassManage = "",
                        AdminClassView = "",
                        ChannelAdminPower = JcChannelPowerInfo.ChannelAdminPowerOption.AddAndDelete,//后台默认拥有发布,删除信息权限
                        MemberClassAdd = "",
                        MemberClassView = "",
                        ChannelMemberPower = JcChannelPowerInfo.ChannelMemberPowerOption.AddAndDelete,
                        ChannelID = keyID,
                        MemberGroupID =JcMemberRecord.GetLoginInfo().MemberGroup
                    });
              

                    // Pages go to RootPath plus the catalog text plus a fixed name; with RootPath
                    // "/" and catalog "news" the index page is /news/Index.aspx.
                    JcPageSettingRecord.InstallPage(this.txtIndexTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/Index.aspx", 0);
                    JcPageSettingRecord.InstallPage(this.txtListTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/List.aspx", 0);
                    JcPageSettingRecord.InstallPage(this.txtViewTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/View.aspx", 0);
                    #endregion

                    //页面重定向已经添加了新的频道
                    JcMessageBox.ResponseScript(this, "alert('添加频道成功');window.location.href='Admin_Channel.aspx?type=success';parent.fraLeft.document.location.reload(true);");
                    //刷新左侧菜单
                    
                

            


            }
            catch (Exception e)
            {
                // Failures are only logged. Steps that already ran, such as the insert, the saved
                // menu.config or the created layout file, are not undone.
                WriteLog("新增频道时出现异常：<span>" + e.Message + "</span>",3);

            }

        }

        void EditChannel()
        {
            try
            {
                // Editing needs a real channel ID; "0" is the add path and is ignored here.
                if (sChannelID == "0") { return; }

                string sCatalog = this.txtCatalog.Text.Trim();
                // The edited catalog must still resolve strictly inside the site root. Failing
                // that check returns before any field is written.
                if (sCatalog != "" && !IsCatalogInRoot(sCatalog))
                {
                    JcMessageBox.Show(this, sCatalog + " 目录名非法");
                    return;
                }

                JcChannelRecord oCR = null;
                oCR = new JcChannelRecord(Convert.ToInt32(sChannelID));
                oCR.FillTable();

                //时间设置
                oCR["UpdateTime"] = DateTime.Now;


                oCR["Title"] = txtTitle.Text.Trim();
                oCR["ModuleID"] = Convert.ToInt32(ddlModule.SelectedValue);
                oCR["Description"] = this.txtDesc.Text.Trim(); ;
                oCR["BuildCatalog"] = this.txtCatalog.Text.Trim();
                oCR["ItemName"] = this.txtItemName.Text.Trim();
                oCR["ItemUnit"] = this.txtItemUnit.Text.Trim();


                //模板文件
                oCR["IndexTemplate"] = this.txtIndexTemplate.Text;
                oCR["ListTemplate"] = this.txtListTemplate.Text;
                oCR["ViewTemplate"] = this.txtViewTemplate.Text;

                //样式,规则设置
                oCR["IsCreateHtml"] =raHTML.SelectedValue ;
                oCR["SListStructure"] =raListStruct.SelectedValue ;
                oCR["SViewStructure"] =raViewStrcut.SelectedValue ;
                oCR["SListNameRule"] =raListRule.SelectedValue ;
                oCR["SClassListNameRule"] = raClassListRule.SelectedValue;
                oCR["SViewNameRule"] =raViewRule.SelectedValue ;
                oCR["ExtendList"] =raExList.SelectedValue ;
                oCR["ExtendIndex"] =raExIndex.SelectedValue ;
                oCR["ExtendView"] =raExView.SelectedValue ;
                oCR["PageSize"] = Convert.ToInt32(txtPageSize.Text.Trim());
                oCR["ClassPageSize"] = Convert.ToInt32(txtClassPageSize.Text.Trim());

                // The record is updated before the menu and page steps, so a later failure still
                // leaves the row changed.
                oCR.Update();


                //是否修改标题
                if (this.hidTitle.Value != this.txtTitle.Text.Trim() || hidItemName.Value!=this.txtItemName.Text.Trim())
                {
                    JcModuleConfig.UpdateChannel(Convert.ToInt32(sChannelID), txtTitle.Text.Trim(), this.txtItemName.Text.Trim());
                    // Queues script that sends the browser back to the list and reloads the left
                    // menu so it shows the new title.
                    WriteScript("window.location.href='Admin_Channel.aspx';parent.fraLeft.document.location.reload(true);");
                }
                //重置频道模板

                JcPageSettingRecord.InstallPage(this.txtIndexTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/Index.aspx", 0);
                JcPageSettingRecord.InstallPage(this.txtListTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/List.aspx", 0);
                JcPageSettingRecord.InstallPage(this.txtViewTemplate.Text, JcGlobalMessage.GetMessage().RootPath + this.txtCatalog.Text + "/View.aspx", 0);
            }
            catch (Exception e)
            {
                WriteLog("修改频道信息过程中出现错误：<span>" + e.Message + "</span>",3);
                // On failure the channel list is still reloaded, so the cache matches whatever
                // part of the save reached the database.
                JcChannelProvider.Current.ReloadChannelList();
                JcMessageBox.Show(this, "修改频道信息失败");
                return;
            }
            
            // This runs only when the save above completed without an exception.
            JcChannelProvider.Current.ReloadChannelList();
            // The message reads the ID from the query string, which is the same value held in
            // sChannelID.
            JcMessageBox.Show(this, "成功修改编号为" + Request.QueryString["ChannelID"] + "的频道");
        }

        /// <summary>
        /// 判断频道目录是否位于网站根目录之内
        /// </summary>
        /// <param name="sCatalog"></param>
        /// <returns></returns>
        private bool IsCatalogInRoot(string sCatalog)
        {
            try
            {
                // Both paths are resolved and given exactly one trailing separator before
                // comparison. Without it, C:\site2\ would pass a prefix test against C:\site.
                string sRoot = Path.GetFullPath(Server.MapPath(JcGlobalMessage.GetMessage().RootPath));
                sRoot = sRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string sFull = Path.GetFullPath(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + sCatalog));
                sFull = sFull.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The catalog must lie strictly below the root. With root C:\site\, "news" gives
                // C:\site\news\ (true), while "" or "." resolve to the root itself and "../x"
                // gives C:\x\ (both false).
                return sFull.StartsWith(sRoot, StringComparison.OrdinalIgnoreCase) && sFull.Length > sRoot.Length;
            }
            catch (Exception)
            {
                // Any exception from MapPath or GetFullPath, such as a path above the application
                // or invalid characters, counts as outside the root.
                return false;
            }
        }

        /// <summary>
        /// 解析指定的标签
        /// </summary>
        /// <param name="strSign"></param>
        /// <param name="strContent"></param>
        /// <returns></returns>
        public string ReadSignT(string strSign, string strContent)
        {
            // A null or empty sign returns the content unchanged instead of building a pattern
            // with empty markers.
            if (strSign == null || strSign.Length == 0) return strContent;

            // Singleline lets the dot cross line breaks, and the greedy .* runs from the first
            // opening marker to the last closing marker of the same sign.
            string reg = "<!--" + strSign + "-->.*<!--/" + strSign + "-->";

            string temp = "";
            MatchCollection ms;
            Regex oRegex = new Regex(reg, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

            ms = oRegex.Matches(strContent);
            for (int i = 0; i < ms.Count; i++)
            {
                temp += ms[i].Value;
            }

            // Only the inner text is returned. For example, "a<!--soft-->X<!--/soft-->b" with sign
            // "soft" gives "X", and a sign that is absent gives an empty string.
            return temp.Replace("<!--" + strSign + "-->", string.Empty).Replace("<!--/" + strSign + "-->", string.Empty);
        }



        /// <summary>
        /// 修改频道模板
        /// </summary>
        /// <param name="iChannelID"></param>
        void UpdateChannelTemplate(int iChannelID)
        {
            // Reinstalls the three pages from the cached channel info rather than from the
            // database row, using the same path layout as AddChannel.
            JcChannelInfo oChannel=JcChannelProvider.Current.GetChannelInfo(iChannelID);
            JcPageSettingRecord.InstallPage(oChannel.IndexTemplate, JcGlobalMessage.GetMessage().RootPath + oChannel.Catalog + "/Index.aspx", 0);
            JcPageSettingRecord.InstallPage(oChannel.ListTemplate, JcGlobalMessage.GetMessage().RootPath + oChannel.Catalog + "/List.aspx", 0);
            JcPageSettingRecord.InstallPage(oChannel.ViewTemplate, JcGlobalMessage.GetMessage().RootPath + oChannel.Catalog + "/View.aspx", 0);
            this.ShowResult("重新安装频道<span>["+oChannel.Title+"]</span>的模板成功");
          
        }

        /// <summary>
        /// 修复系统频道配置
        /// </summary>
        void RepairChannel()
        {   
             try
            {
                // The list is reloaded first so every comparison below uses the current database
                // state.
                JcChannelProvider.Current.ReloadChannelList();
                List<JcChannelInfo> oChannelList = JcChannelProvider.Current.ChannelList;
                List<JcChannelInfo> miss = new List<JcChannelInfo>();
                // TopDirectoryOnly keeps the LayTemplate subfolder's template files out of the
                // match.
                string[] xmls=Directory.GetFiles(this.Server.MapPath(JcGlobalMessage.GetMessage().RootPath
                    +"Config/AdminLayout/LayFull/"), "*.config", SearchOption.TopDirectoryOnly);

                foreach (JcChannelInfo info in oChannelList)
                {
                    JcChannelInfo local=info;
                    bool has=true;

                    // For each channel, has ends true only when a file with the same module prefix
                    // and ID is found and the loop breaks. Each non-matching file resets has to
                    // false. A file name with no underscore is skipped without changing has.
                    if (xmls.Length == 0)
                    {
                        has = false;
                    }
                    else
                    {
                        foreach (string s in xmls)
                        {
                            string temp = s;
                            string[] filename = JcFile.GetFileName(temp).ToLower().Split('_');
                            if (filename.Length < 2) continue;
                            int local3 = -1;
                            // The prefix maps back to the module numbers AddChannel used; an
                            // unknown prefix gives -1.
                            switch (filename[0])
                            {
                                case "articlesetting":
                                    local3 = 0;
                                    break;
                                case "softwaresetting":
                                    local3 = 1;
                                    break;
                                case "pictruesetting":
                                    local3 = 2;
                                    break;
                            }

                            //判断是否存在
                            if (local.ChannelID.ToString() == filename[1] && local.ModuleID == local3)
                            {
                                has = true;
                                break;
                            }
                            else
                            {
                                has = false;
                            }
                        }
                    }
                    //如果配置文件不存在的
                    if (!has)
                        miss.Add(local);
                
                }

                //删除不存在管理操作的配置
                List<string> blank = new List<string>();
                // Reverse pass: a layout file whose prefix and ID pair matches no channel is
                // queued for deletion. With an empty channel list the inner loop never runs, has
                // stays true, and nothing is queued.
                foreach (string s in xmls)
                {
                    bool has = true;
                    string temp = s;
                    string[] filename = JcFile.GetFileName(temp).ToLower().Split('_');
                    if (filename.Length < 2) continue;
                            int local3 = -1;
                            switch (filename[0])
                            {
                                case "articlesetting":
                                    local3 = 0;
                                    break;
                                case "pictruesetting":
                                    local3 = 2;
                                    break;
                                case "softwaresetting":
                                    local3 = 1;
                                    break;
                            }

                    //如果实际频道不存在某个频道则删除该配置文件
                    foreach (JcChannelInfo local in oChannelList)
                        {
                            if (local3 == local.ModuleID && filename[1] == local.ChannelID.ToString())
                            {
                                has = true;
                                break;
                            }
                            else
                                has = false;
                        }
                    if (!has)
                        blank.Add(s);
                }


                
                //修复菜单
                //1.删除不存在的菜单
                List<JcMenu> localMenu = JcModuleConfig.GetMenuList();

                List<JcChannelInfo> addChannelList = new List<JcChannelInfo>();

                //缺少的菜单
                List<JcMenu> blackMenu=new List<JcMenu>();

                //添加缺少的菜单
                foreach (JcChannelInfo info in oChannelList)
                {
                     JcChannelInfo local=info;
                     bool has=true;
                    foreach(JcMenu m in localMenu)
                    {
                        JcMenu m1=m;
                        if (local.ChannelID.ToString()==m1.ChannelID)
                        {
                            has=true;
                            break;
                        }
                        else has=false;
                    }
                        if(!has)
                            addChannelList.Add(local);
                }

                // Finds menu entries whose ChannelID matches no channel. With an empty channel
                // list nothing is queued.
                foreach (JcMenu info in localMenu)
                {
                    JcMenu local=info;
                    bool has=true;

                    foreach (JcChannelInfo info1 in oChannelList)
                    {
                        JcChannelInfo local1=info1;
                        if(local.ChannelID==local1.ChannelID.ToString())
                        {
                            has=true;
                            break;
                        }else
                        {has=false;}
                    }
                    
                    if(!has)
                    {
                        blackMenu.Add(local);
                    }
                }
              
                //删除多余的域配置
                foreach (string s in blank)
                {
                    string temp = s;
                    if (File.Exists(temp))
                    {
                        File.Delete(temp);
                    }
                }

                //删除菜单项
                foreach (JcMenu info in blackMenu)
                {
                    JcMenu local=info;

                    // The pattern accepts only all-digit IDs, so "12" is removed while "system" or
                    // an empty ID is kept.
                    Regex reg=new Regex("^[0-9]+$");

                    //屏蔽掉系统管理菜单项目
                    if (reg.Match(local.ChannelID).Success)
                    {
                        JcModuleConfig.RemoveChannel(Convert.ToInt32(local.ChannelID));
                    }
                }


                #region 修复代码
                // Recreates each missing layout file from its module template, using the same
                // naming as AddChannel.
                foreach (JcChannelInfo s in miss)
                {
                    string configTempPath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/LayTemplate/");
                    string xmlTemplate = "";
                    string xmlPath = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/");
                    string xmlfile = "";
                    switch (s.ModuleID.ToString() )
                    {
                        case "0":
                            xmlTemplate = "ArticleSettingTemplate.config";
                            xmlfile = "ArticleSetting_" + s.ChannelID + ".config";
                            break;
                        case "1":
                            xmlTemplate = "SoftWareSettingTemplate.config";
                            xmlfile = "SoftWareSetting_" + s.ChannelID + ".config";
                            break;
                        case "2":
                            xmlTemplate = "PictrueSettingTemplate.config";
                            xmlfile = "PictrueSetting_" + s.ChannelID + ".config";
                            break;
                    }

                    string txtDoc = System.IO.File.ReadAllText(configTempPath + xmlTemplate, Encoding.GetEncoding("UTF-8"));
                    JcFile.CreateFile(xmlPath + xmlfile, txtDoc, "UTF-8");
                    
                }


                //修复菜单项
                 //使用xml操作，添加菜单节点，然后保存
                foreach (JcChannelInfo s in addChannelList)
                {
                    //实现动态修改菜单文件
                    string sSortNum = Convert.ToString(JcModuleConfig.GetMaxSortNumber() + 1);
                    // menu.config is loaded fresh on each pass, after GetMaxSortNumber, so each
                    // node is added to the file as the previous pass saved it.
                    XmlDocument webConfig = new XmlDocument();
                    string webConfigFileName = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");
                    webConfig.Load(webConfigFileName);

                    XmlNode root = webConfig.SelectSingleNode("Modules");

                    XmlDocumentFragment docFragment = webConfig.CreateDocumentFragment();

                    string nodeTemplate = File.ReadAllText
                        (System.Web.HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "/Config/NodeTemplate/Template.htm"),
                        Encoding.GetEncoding(JcWeb.GetAppSetting("DefaultEncoding")));

                    switch (s.ModuleID.ToString())
                    {
                        case "0":   //文章菜单包含管理和专题管理
                            nodeTemplate = JcString.ReadSignT("article", nodeTemplate);
                            break;
                        case "1":
                            nodeTemplate = JcString.ReadSignT("soft", nodeTemplate);
                            break;

                        case "2":
                            nodeTemplate = JcString.ReadSignT("pictrue", nodeTemplate);
                            break;
                    }

                    nodeTemplate = nodeTemplate.Replace("{Just:KeyID}", s.ChannelID.ToString());
                    nodeTemplate = nodeTemplate.Replace("{Just:SortNum}", sSortNum);
                    nodeTemplate = nodeTemplate.Replace("{Just:ChannelID}", s.ChannelID.ToString());
                    nodeTemplate = nodeTemplate.Replace("{Just:Title}", System.Security.SecurityElement.Escape(s.Title));
                    nodeTemplate = Regex.Replace(nodeTemplate, @"{Just:ItemName}", System.Security.SecurityElement.Escape(s.ItemName));

                    docFragment.InnerXml = nodeTemplate;
                    root.AppendChild(docFragment);

                    webConfig.Save(webConfigFileName);
                }
                #endregion
            }
            catch (Exception e) 
            {
                // The error is both shown and logged. Deletions and files already written before
                // the failure stay in place.
                this.ShowResult("修复频道菜单过程中出现错误：<span>" + e.Message + "</span>",3);
                WriteLog("修复频道菜单过程中出现错误：<span>" + e.Message + "</span>",3);
            }

        }



        /// <summary>
        /// 频道列表中的事件绑定
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dlChannel_ItemCommand(object source, DataListCommandEventArgs e)
        {
            // 检测操作类型
            switch (e.CommandName)
            {
                case "setDel":
                    //删除频道
                    try
                    {
                        // Reads the row's module from the hidden field; a missing or non-numeric
                        // value throws into the catch before anything is deleted.
                        HtmlInputHidden h = (HtmlInputHidden)e.Item.FindControl("hidModule");
                        int module = Convert.ToInt32(h.Value);
                        int ChannelID = Convert.ToInt32(e.CommandArgument.ToString());//要删除的频道ID
                        JcChannelRecord ch = new JcChannelRecord(ChannelID);//频道记录集
                        // The row and its menu entry are removed before the catalog lookup. The
                        // provider is reloaded only afterwards, so the lookup runs against the
                        // list loaded before the delete.
                        ch.Delete();//删除频道

                        JcModuleConfig.RemoveChannel(ChannelID);

                        //删除目录
                        string sPath = "";
                        try
                        {
                            // Any lookup failure leaves sPath empty, and then no folder is
                            // deleted.
                            sPath = JcChannelProvider.Current.GetChannelInfo(ChannelID).Catalog;
                        }
                        catch (Exception) { sPath = ""; }

                        // Recursive deletion happens only for a non-empty catalog other than "/"
                        // that resolves strictly inside the site root. For example, "news" removes
                        // RootPath/news and everything in it.
                        if (sPath != "" && sPath != "/" && IsCatalogInRoot(sPath))
                        {
                            string path = HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + sPath);
                            if (Directory.Exists(path))
                            {
                                Directory.Delete(path, true);
                            }
                        }

                        JcChannelProvider.Current.ReloadChannelList();

                        //显示成功信息
                        JcMessageBox.ResponseScript(this, "alert('删除频道成功');window.location.href=window.location.href;parent.fraLeft.document.location.reload(true);");

                    }
                    catch (Exception ex)
                    {
                        WriteLog("删除频道过程中出现错误：<span>" + ex.Message + "</span>",3);

                    }

                    break;
                // Accepted as a command but has no effect.
                case "setForbiden":
                    break;
            }
        }

        protected void btnSaveChannel_Click(object sender, EventArgs e)
        {
            // "0" means no channel was chosen, so the form creates a new channel; any other ID
            // edits that channel.
            if (sChannelID == "0")
            {
                AddChannel();
            }
            else
            {
                EditChannel();
            }

        }



        protected void lbtnRepair_Click(object sender, EventArgs e)
        {
            // RepairChannel handles and reports its own exceptions, so execution always continues
            // to the menu reload and message below.
            RepairChannel();
            //刷新左侧菜单
            WriteScript("parent.fraLeft.document.location.reload(true);");
            JcMessageBox.ShowAndRefresh(this, "修复所有频道配置成功");
        }




        #region 2009/4/8 添加 一个存储当前网站皮肤文件的目录名;
        /// <summary>
        /// 当前网站皮肤的目录名
        /// </summary>
        protected string sCurrentSkinSpaceName = "";

        #endregion



    }

}
