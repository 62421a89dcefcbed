/*
 * Answers admin XmlHttp requests with short text or HTML written to the response. A request with a
 * "menuop" query value either toggles a menu item's visibility or reorders two modules and returns
 * the rebuilt menu from InitSysMenu. Any other request saves a channel's layout from "layout",
 * "channelid" and "laycontent" and replies "true" or "false". InitSysMenu reads Config/menu.config
 * under the RootPath app setting and renders modules and their admin menus as HTML lists with
 * show/hide and move-up controls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Xml.XPath;
using Just.Web;
using Just.CmsKenel;
using Just.CmsKenel.Model;

namespace RalviRio.Admin
{
    /// <summary>
    /// 后台管理员布局XmlHttp处理器
    /// </summary>
    public class Admin_LayoutHandler : JcPage
    {
        /// <summary>
        /// 加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckAdminPage("");
            // When "menuop" is present, only the menu branch runs, because it returns before the
            // layout code.
            if (Request.QueryString["menuop"] != null) //管理菜单设置
            { 
                string MenuOption = Request.QueryString["menuop"];
                switch (MenuOption)
                {
                    case "toogle":
                        string strMenuID = Request.QueryString["menuid"];
                        int isParent = Convert.ToInt32(Request.QueryString["isparent"]);
                        // An empty result writes nothing; otherwise the reply is the menu id and
                        // the result joined by "$".
                        string strResult = JcModuleConfig.SetCustomMenu(strMenuID, isParent);
                        if (strResult != "")
                             Response.Write(strMenuID + "$" + strResult);
                        break;
                    case "order":
                         string strMenuID2 = Request.QueryString["mid"];
                         string strParentID = Request.QueryString["premid"];
                         string strMenuSort = Request.QueryString["midsort"];
                         string strParentSort = Request.QueryString["premidsort"];
                         bool isReturn = JcModuleConfig.SetOrderMenu(strMenuID2, strParentID, strMenuSort, strParentSort);
                         // On success the whole menu HTML is re-rendered, so the client receives
                         // the new order and nothing on failure.
                         if (isReturn) Response.Write(InitSysMenu());

                        break;

                    // Unknown "menuop" values write nothing but still skip the layout branch.
                    default:
                         
                        break;
                }

                // Stops here so a menu request never reaches the layout update below.
                return; 
            }

            // Any exception while parsing or saving the layout turns the reply into "false".
            try
            {
                if (Request.QueryString["layout"] == null)
                {
                    Response.Write("false");
                    return;
                }
                string strLayoutStr = Request.QueryString["layout"];
                // Convert.ToInt32 on a missing value gives 0, so an absent "channelid" updates
                // channel 0.
                int channelID = Convert.ToInt32(Request.QueryString["channelid"]);
                // Leading and trailing "$" separators are stripped; a missing "laycontent" throws
                // and is answered with "false". If nothing is left after trimming, no update runs
                // and nothing is written.
                string content = Request.QueryString["laycontent"].Trim('$');
                if (content != string.Empty)
                {

                    // Layout strings not listed below keep this default.
                    JcLayoutOption layoutOption = JcLayoutOption.under1;
                    switch (strLayoutStr)
                    {
                        // Plain digits 1 to 4 pick the "under" variants; the same digit times 100
                        // picks the matching "side" variant.
                        case "1":
                            layoutOption = JcLayoutOption.under1;
                            break;
                        case "100":
                            layoutOption = JcLayoutOption.side1;
                            break;
                        case "2":
                            layoutOption = JcLayoutOption.under2;
                            break;
                        case "200":
                            layoutOption = JcLayoutOption.side2;
                            break;
                        case "3":
                            layoutOption = JcLayoutOption.under3;
                            break;
                        case "300":
                            layoutOption = JcLayoutOption.side3;
                            break;
                        case "4":
                            layoutOption = JcLayoutOption.under4;
                            break;
                        case "400":
                            layoutOption = JcLayoutOption.side4;
                            break;
                    }
                    // Each entry has the form key|bool; for example, "a|true$b|false" becomes {a:
                    // true, b: false}.
                    string[] arContent = content.Split('$');
                    Dictionary<string, bool> arDic = new Dictionary<string, bool>();
                    foreach (string item in arContent)
                    {
                        // A repeated key, an entry without "|", or a value other than true/false
                        // throws and ends in "false".
                        arDic.Add(item.Split('|')[0], Convert.ToBoolean(item.Split('|')[1]));
                    }
                    JcLayoutConfig.Update(layoutOption, arDic, channelID);
                    Response.Write("true");
                }
            }
            catch (Exception)
            {

                Response.Write("false");
            }
        }

        /// <summary>
        /// Returns the admin menu as HTML, or an empty string if the config cannot be read or
        /// rendered.
        /// </summary>
        public static string InitSysMenu()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                //装入Menu.config文件
                XPathDocument myDocument =
                    new XPathDocument(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));

                XPathNavigator myNavigator = myDocument.CreateNavigator();//获取导航器

                XPathExpression exprPath = myNavigator.Compile("Modules/Module");//程序集元素模型
                // Modules are sorted numerically by SortNum so each "move up" link can pair a
                // module with the one displayed before it.
                exprPath.AddSort("@SortNum", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);

                XPathNodeIterator moduleIterator = myNavigator.Select(exprPath);
                // Counts every module, including those without menus, so the Module{i} ids can
                // skip numbers.
                int i = 0;
                string keyID = "";
                string sortNum = "";
                // These hold the last module that actually produced output; the first rendered
                // module gets empty strings.
                string prevKeyID = "";
                string prevSortNum = "";
                while (moduleIterator.MoveNext())
                {
                    XPathNodeIterator nodeIterator = moduleIterator.Current.Select("AdminMenus/Menu");
                    // Modules with no AdminMenus/Menu entries render nothing.
                    if (nodeIterator.Count > 0)
                    {
                        // The AdminMenus element supplies the title; Active="true" highlights the
                        // header and, below, leaves the list expanded.
                        sb.Append(string.Format("<span {2} onclick=\"DisplayMenu('Module{0}', this)\">{1} </span>", i, moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Title", ""), (moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "class=\"activeMenu\" " : "")));
                        sb.Append(string.Format("<ul id=\"Module{0}\" {1}>", i, (moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "" : "style=\"display:none\"")));
                        keyID = moduleIterator.Current.GetAttribute("KeyID", "");
                        sortNum = moduleIterator.Current.GetAttribute("SortNum", "");
                        string moduleKeyID = moduleIterator.Current.GetAttribute("KeyID", "");
                        string moduleEnable = moduleIterator.Current.GetAttribute("Enable", "");
                        // Module Enable is compared case-insensitively; any value other than
                        // "false", including a missing one, shows as visible.
                        string toggleStr = moduleEnable.ToLower() != "false"
                            ? string.Format("<span class='noteShow' id=\"{0}\" onclick=javascript:toogleMenu('{0}',1)>显示</span>", moduleKeyID)
                            : string.Format("<span class='noteHidden' id=\"{0}\" onclick=javascript:toogleMenu('{0}',1)>不显示</span>", moduleKeyID);
                        // The link passes this module's key and sort number together with the
                        // previous rendered module's key and sort number.
                        sb.Append(string.Format("<li><span class='special')>一级{4}| <a href=javascript:orderMenu('{0}','{1}','{2}','{3}')>上移</a></span></li>", keyID, prevKeyID, sortNum, prevSortNum, toggleStr));
                        while (nodeIterator.MoveNext())
                        {
                            string menuKeyID = nodeIterator.Current.GetAttribute("KeyID", "");
                            // Menu Enable, unlike module Enable, is compared case-sensitively, so
                            // only an exact "false" renders as hidden.
                            if (!nodeIterator.Current.GetAttribute("Enable", "").Equals("false"))
                            {
                                sb.Append(string.Format(" <li><a href=\"{2}\" target=\"{3}\">{0}</a> <span class='noteShow' id=\"{1}\" onclick=javascript:toogleMenu('{1}')>显示</span></li>", nodeIterator.Current.GetAttribute("Title", ""), menuKeyID, nodeIterator.Current.GetAttribute("Link", ""), nodeIterator.Current.GetAttribute("Target", "")));
                            }
                            else
                            {
                                sb.Append(string.Format(" <li><a href=\"{2}\" target=\"{3}\">{0}</a> <span class='noteHidden' id=\"{1}\" onclick=javascript:toogleMenu('{1}')>不显示</span></li>", nodeIterator.Current.GetAttribute("Title", ""), menuKeyID, nodeIterator.Current.GetAttribute("Link", ""), nodeIterator.Current.GetAttribute("Target", "")));
                            }
                        }
                        sb.Append("</ul>");
                        // The previous values are updated only after a module has been rendered,
                        // so skipped modules are never used as move-up targets.
                        prevKeyID = keyID;
                        prevSortNum = sortNum;
                    }

                    i++;
                }
                
                return sb.ToString();

            }
            catch (Exception)
            {

                // An error yields "", which the "order" branch then writes as an empty reply.
                return "";
            }
        }
    }
}
