/*
 * Builds the HTML for an administrator menu editor from the menu.config XML under the configured
 * root path. Page_Load fills divMenuList on the first request only. InitSysMenu walks the modules
 * in ascending numeric SortNum order. For each module that has admin menu entries, it emits a
 * title span, then a list holding a module-level row with show/hide and move-up links, then one
 * row per child menu. Each module's move-up link carries the KeyID and SortNum of the module
 * emitted before it, so the loop keeps those two values between iterations, and any failure yields
 * an empty menu.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Just.CmsKenel;
using Just.Web;
using Just.Security;
using System.Text;
using System.Web.UI.HtmlControls;

namespace RalviRio.Admin
{
    public class Admin_CustomMenu : JcPage
    {
        protected HtmlGenericControl divMenuList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks keep whatever the control already holds; the XML file is read only on the
            // initial request.
            if (!this.IsPostBack)
                divMenuList.InnerHtml = InitSysMenu();
        }

        /// <summary>
        /// 初始化系统菜单
        /// </summary>
        /// <returns>菜单</returns>
        private string InitSysMenu()
        {
            try
            {
                StringBuilder sbResult = new StringBuilder();
                //获得menu.xml且列表显示模块菜单
                XPathDocument xpd = new XPathDocument(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));
                XPathNavigator xpn = xpd.CreateNavigator();
                //相应节点的路径
                XPathExpression exp = xpn.Compile("Modules/Module");
                //对管理菜单按序号进行排序
                exp.AddSort("@SortNum", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);
                // The sort compiled into exp is applied by Select, so xni1 yields modules ordered
                // by SortNum as numbers (2, 9, 10), not as text (10, 2, 9).
                XPathNodeIterator xni1 = xpn.Select(exp);

                // i counts every module, including those skipped for having no menus, so list ids
                // can have gaps: if only the first and third modules have menus, the lists are
                // Module0 and Module2.
                int i = 0;
                //获取选中菜单上下关系的值
                string sItem = "";
                string sSortNum = "";
                // These hold the previously emitted module's values and start empty, so the first
                // module's move-up link passes empty previous values.
                string sUpKeyID = "";
                string sUpSortNum = "";

                while (xni1.MoveNext())
                {
                    //获得下一级菜单
                    XPathNodeIterator xni2 = xni1.Current.Select("AdminMenus/Menu");
                    // A module with no AdminMenus/Menu children produces no output and does not
                    // become the previous module for the next move-up link.
                    if (xni2.Count > 0)
                    {
                        // The title's class and the list's visibility both come from the
                        // AdminMenus Active attribute; only the exact string "true" opens the list
                        // and marks the title active.
                        sbResult.Append(
                            string.Format("<span {2} onclick=\"DisplayMenu('Module{0}', this)\">{1} </span>", i, xni1.Current.SelectSingleNode("AdminMenus").GetAttribute("Title", ""),
                            xni1.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "class=\"activeMenu\" " : ""));
                        sbResult.Append(
                            string.Format("<ul id=\"Module{0}\" {1}>", i,
                            xni1.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "" : "style=\"display:none\""));

                        sItem = xni1.Current.GetAttribute("KeyID", "");
                        sSortNum = xni1.Current.GetAttribute("SortNum", "");
                        string sKeyID = xni1.Current.GetAttribute("KeyID", "");
                        string sEnable = xni1.Current.GetAttribute("Enable", "");
                        // Any Enable value other than "false" in any letter case, including a
                        // missing attribute, renders the module as shown; module rows call
                        // toogleMenu with a second argument of 1.
                        string stateBottom = sEnable.ToLower() != "false" ? string.Format("<span class='noteShow' id=\"{0}\" onclick=javascript:toogleMenu('{0}',1)>显示</span>", sKeyID) : string.Format("<span class='noteHidden' id=\"{0}\" onclick=javascript:toogleMenu('{0}',1)>不显示</span>", sKeyID);

                        sbResult.Append(string.Format(
                            "<li><span class='special')>一级{4}| <a href=javascript:orderMenu('{0}','{1}','{2}','{3}')>上移</a></span></li>",
                            sItem, sUpKeyID, sSortNum, sUpSortNum, stateBottom));

                        while (xni2.MoveNext())
                        {
                            string sVisible = xni2.Current.GetAttribute("KeyID", "");
                            //菜单的选中处理
                            if (!xni2.Current.GetAttribute("Enable", "").Equals("false"))
                            {
                                sbResult.Append(
                                    string.Format(
                                " <li><a href=\"{2}\" target=\"{3}\">{0}</a> <span class='noteShow' id=\"{1}\" onclick=javascript:toogleMenu('{1}')>显示</span></li>",
                                        xni2.Current.GetAttribute("Title", ""),
                                        sVisible,
                                        xni2.Current.GetAttribute("Link", ""),
                                        xni2.Current.GetAttribute("Target", "")));
                            }
                            else
                            {
                                sbResult.Append(
                                    string.Format(
                                " <li><a href=\"{2}\" target=\"{3}\">{0}</a> <span class='noteHidden' id=\"{1}\" onclick=javascript:toogleMenu('{1}')>不显示</span></li>",
                                        xni2.Current.GetAttribute("Title", ""),
                                        sVisible,
                                        xni2.Current.GetAttribute("Link", ""),
                                        xni2.Current.GetAttribute("Target", "")));
                            }
                        }
                        sbResult.Append("</ul>");

                        // Updated only after a module is emitted, so the next move-up link points
                        // at it.
                        sUpKeyID = sItem;
                        sUpSortNum = sSortNum;
                    }
                    i++;
                }

                return sbResult.ToString();
            }
            catch (Exception)
            {
                // Any exception, such as a missing or malformed config file, discards the partial
                // output and leaves the menu empty.
                return "";
            }
        }
    }
}
