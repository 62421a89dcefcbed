/*
 * Builds the admin left-hand menu as HTML from menu.config, found under the RootPath app setting.
 * Modules are read in ascending numeric SortNum order. Each enabled module that has a ChannelID
 * first has to pass a channel-power check. An enabled module that passes becomes a clickable
 * heading plus a list of links, and each link is kept or dropped by its own Enable and NeedPower
 * attributes. The finished markup is put into divMenuList in one step, and any exception is logged
 * as a warning.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using System.Xml.XPath;
using Just.Web;
using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;

namespace RalviRio.Admin
{
    /// <summary>
    /// 后台管理左侧菜单
    /// </summary>
    public class Admin_Left : JcPage
    {
        /// <summary>
        /// Receives the whole menu through InnerHtml, which is assigned only once the module loop
        /// has finished without an exception.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMenuList;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                #region 从菜单配置读取管理信息

                StringBuilder sb = new StringBuilder();
                //装入Menu.config文件
                XPathDocument myDocument =
                    new XPathDocument(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));
                XPathNavigator myNavigator = myDocument.CreateNavigator();//获取导航器

                XPathExpression exprPath = myNavigator.Compile("Modules/Module");//程序集元素模型
                // The sort treats SortNum as a number, so "10" comes after "2" instead of between
                // "1" and "2" as a text sort would put it.
                exprPath.AddSort("@SortNum", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);

                XPathNodeIterator moduleIterator = myNavigator.Select(exprPath);
                // Numbers the modules so each list gets its own id, Module{i}, for DisplayMenu to
                // toggle. It is raised for every enabled module that passes the channel check,
                // even one with no menu items, so the ids in the output can skip numbers.
                int i = 0;
                while (moduleIterator.MoveNext())
                {
                    // Only the exact value "false" disables a module; a missing Enable attribute
                    // reads as "" and the module is kept.
                    if (!moduleIterator.Current.GetAttribute("Enable", "").Equals("false"))
                    {
                        string channelID = moduleIterator.Current.GetAttribute("ChannelID", "");
                        JcChannelPowerInfo model2 = null;
                        // When a ChannelID is set, the module is dropped if the member's group has
                        // no power entry for that channel or its ChannelAdminPower is NoPower. A
                        // non-numeric ChannelID makes Convert.ToInt32 throw, and the catch below
                        // then logs it and leaves the whole menu unset.
                        if (channelID != "")
                        {
                            model2 = JcMemberRecord.GetLoginInfo().MemberGroupInfo.GetPowerInfo(Convert.ToInt32(channelID));
                            if (model2 == null)
                            {
                                continue;

                            }
                            else
                            {
                                if (model2.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.NoPower)
                                {
                                    continue;
                                }
                            }
                        }
                        XPathNodeIterator nodeIterator = moduleIterator.Current.Select("AdminMenus/Menu");
                        // A module with no Menu children writes no heading and no list.
                        if (nodeIterator.Count > 0)
                        {
                            // Active="true" on AdminMenus gives the heading the activeMenu class,
                            // and the next line then leaves its list visible; any other value
                            // starts the list hidden with display:none.
                            sb.Append(string.Format("<span {2} onclick=\"DisplayMenu('Module{0}', this)\">{1}</span>", i, moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Title", ""), (moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "class=\"activeMenu\" " : "")));
                            sb.Append(string.Format("<ul id=\"Module{0}\" {1}>", i, (moduleIterator.Current.SelectSingleNode("AdminMenus").GetAttribute("Active", "").Equals("true") ? "" : "style=\"display:none\"")));
                            while (nodeIterator.MoveNext())
                            {
                                // For a module with no channel, an item is shown when it is not
                                // disabled and CheckAdminPower on its NeedPower returns Succeed.
                                if (channelID == "")
                                {
                                    if (!nodeIterator.Current.GetAttribute("Enable", "").Equals("false")
                                        && JcMemberRecord.CheckAdminPower(nodeIterator.Current.GetAttribute("NeedPower", "")) == JcMemberLoginInfo.LoginStatus.Succeed)
                                    {
                                        sb.Append(string.Format(" <li><a href=\"{1}\" target=\"{2}\">{0}</a></li>", nodeIterator.Current.GetAttribute("Title", ""), nodeIterator.Current.GetAttribute("Link", ""), nodeIterator.Current.GetAttribute("Target", "")));
                                    }
                                }
                                else
                                {
                                    if (model2 != null)
                                    {
                                        // AuditManage power shows every enabled item whatever its
                                        // NeedPower, and the continue skips the general power test
                                        // below.
                                        if (model2.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.AuditManage)
                                        {
                                            if (!nodeIterator.Current.GetAttribute("Enable", "").Equals("false"))
                                            {
                                                sb.Append(string.Format(" <li><a href=\"{1}\" target=\"{2}\">{0}</a></li>", nodeIterator.Current.GetAttribute("Title", ""), nodeIterator.Current.GetAttribute("Link", ""), nodeIterator.Current.GetAttribute("Target", "")));

                                            }
                                            continue;

                                        }
                                        else
                                        {
                                            // Any other channel power hides items whose NeedPower
                                            // is "ClassManager". Remaining items fall through to
                                            // the same Enable and CheckAdminPower test that
                                            // channel-less modules use.
                                            if (nodeIterator.Current.GetAttribute("NeedPower", "") == "ClassManager")
                                            {
                                                continue;
                                            }
                                        }

                                    }
                                    if (!nodeIterator.Current.GetAttribute("Enable", "").Equals("false")
                                      && JcMemberRecord.CheckAdminPower(nodeIterator.Current.GetAttribute("NeedPower", "")) == JcMemberLoginInfo.LoginStatus.Succeed)
                                    {


                                        sb.Append(string.Format(" <li><a href=\"{1}\" target=\"{2}\">{0}</a></li>", nodeIterator.Current.GetAttribute("Title", ""), nodeIterator.Current.GetAttribute("Link", ""), nodeIterator.Current.GetAttribute("Target", "")));
                                    }

                                }

                            }
                            sb.Append("</ul>");
                        }

                        i++;
                    }

                }

                divMenuList.InnerHtml = sb.ToString();
                #endregion

            }
            catch (Exception ex)
            {
                // Because InnerHtml is assigned only after the loop, a failure leaves the page
                // without a menu instead of half a menu.
                WriteLog("载入管理菜单出现异常:" + ex.Message, JcLogOption.Warning);

            }



        }
    }
}
