/*
 * Builds the member menu HTML from Config/menu.config under the RootPath app setting and puts it
 * into divMenuList. Each enabled Module with at least one MemberMenus/Menu entry becomes a
 * clickable title span and a list of links, and the span's onclick passes that list's id to
 * DisplayMenu. Any exception is written to the log, and the div is not assigned.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using Just.CmsKenel;
using Just.Web;
using System.Xml.XPath;

public class _Member_Menu : JcPage
{
    protected HtmlGenericControl divMenuList;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            StringBuilder sbMenu = new StringBuilder();
            XPathDocument xpd = new XPathDocument(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));
            XPathNavigator xpn = xpd.CreateNavigator();
            XPathExpression exp = xpn.Compile("Modules/Module");
            // Sorting as Number puts SortNum 10 after 2; a text sort would put 10 first.
            exp.AddSort("@SortNum", XmlSortOrder.Ascending,
                    XmlCaseOrder.None, "", XmlDataType.Number);
            XPathNodeIterator xpni = xpn.Select(exp);

            int i = 0;
            while (xpni.MoveNext())
            {
                // GetAttribute returns an empty string for a missing attribute, so a module
                // without Enable counts as enabled; only the exact text false disables it.
                if (!xpni.Current.GetAttribute("Enable", "").Equals("false"))
                {
                    XPathNodeIterator xpni2 = xpni.Current.Select("MemberMenus/Menu");
                    // Count includes disabled Menu entries, so a module whose entries are all
                    // disabled still gets a title and an empty list.
                    if (xpni2.Count > 0)
                    {
                        sbMenu.Append(string.Format("<span {2} onclick=\"DisplayMenu('Module{0}', this)\">{1}</span>"
                       , i, xpni.Current.SelectSingleNode("MemberMenus").GetAttribute("Title", ""),
                            xpni.Current.SelectSingleNode("MemberMenus").GetAttribute("Active", "").Equals("true") ? "class=\"activeMenu\" " : "" ));
                        // Active="true" on MemberMenus shows the list open and gives the title
                        // span the activeMenu class; any other value hides the list.
                        sbMenu.Append(string.Format("<ul id=\"Module{0}\" {1}>", i, xpni.Current.SelectSingleNode("MemberMenus").GetAttribute("Active", "").Equals("true") ? "" : "style=\"display:none\""));
                        while (xpni2.MoveNext())
                        {
                            if (!xpni2.Current.GetAttribute("Enable", "").Equals("false"))
                            {
                                sbMenu.Append(string.Format(" <li><a href=\"{1}\" target=\"{2}\">{0}</a></li>", xpni2.Current.GetAttribute("Title", ""), xpni2.Current.GetAttribute("Link", ""), xpni2.Current.GetAttribute("Target", "")));
                            }
                        }
                        sbMenu.Append("</ul>");
                    }
                    // i advances for every enabled module, even one with no entries, so ids can
                    // skip: with enabled modules A (no entries) then B, B's list gets the id
                    // Module1.
                    i++;
                }
            }
            this.divMenuList.InnerHtml = sbMenu.ToString();
        }
        catch (Exception ex)
        {
            this.WriteLog("载入管理菜单出现异常:" + ex.Message, 3);
        }
    }
}
