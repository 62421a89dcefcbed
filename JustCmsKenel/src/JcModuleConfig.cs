/*
 * Reads and edits Config/menu.config under the site root, where a Modules element holds Module
 * entries with KeyID, ChannelID, Name, SortNum and nested AdminMenus or MemberMenus. Every method
 * is static and loads the file anew on each call, so no state is kept between calls; the methods
 * that edit write it back with Save. Paths are resolved through HttpContext.Current, so a live
 * request is needed. GetMaxSortNumber reads the root from JcGlobalMessage and then calls
 * DisplaceSortNumber, which reads the RootPath app setting, so the two steps use separate loads of
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Web;
using Just.Web;
using Just.CmsKenel.Model;
using Just.CmsKenel;
using System.Text.RegularExpressions;

namespace Just.CmsKenel
{
    /// <summary>
    /// 频道配置类
    /// </summary>
    public class JcModuleConfig
    {
        /// <summary>
        /// 调整菜单顺序
        /// </summary>
        /// <param name="sMenuID"></param>
        /// <param name="sPreMenuID"></param>
        /// <param name="sMenuSort"></param>
        /// <param name="sPreMenuSort"></param>
        /// <returns></returns>      
        public static bool SetOrderMenu(string sMenuID, string sPreMenuID, string sMenuSort, string sPreMenuSort)
        {
            // Swaps SortNum between two Module elements found by KeyID: sMenuID takes sPreMenuSort
            // and sPreMenuID takes sMenuSort.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);

            string xmlpath = "Modules/Module";
            // Only Module elements directly under the root Modules element are searched.
            XmlNodeList xmlnl = xmldoc.SelectNodes(xmlpath);
            int iCount = 0;
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                string sKeyID = xmlelem.GetAttribute("KeyID");
                // Both checks run on every element, so when sMenuID equals sPreMenuID one element
                // counts twice, ends with sPreMenuSort, and the call reports success.
                if (sKeyID == sPreMenuID)
                {
                    xmlelem.SetAttribute("SortNum", sMenuSort);
                    iCount++;
                }
                if (sKeyID == sMenuID)
                {
                    xmlelem.SetAttribute("SortNum", sPreMenuSort);
                    iCount++;
                }
                // Scanning stops once both ends are set, so later elements that repeat a KeyID are
                // not touched.
                if (iCount >= 2)
                {
                    break;
                }
            }
            // Fewer than two matches means one ID was not found; the file is left unchanged and
            // false is returned.
            if (iCount < 2)
            {
                return false;
            }
            else
            {
                xmldoc.Save(sMenuConfigFile);
                return true;
            }
        }
        /// <summary>
        /// 从配置文件中获取到现在的最大序号
        /// </summary>
        /// <returns></returns>
        public static int GetMaxSortNumber()
        {

            // Finds the largest SortNum among modules whose ChannelID is all digits, then shifts
            // every higher SortNum up by one so that iMax + 1 is left unused.
            string xmlFile = HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/menu.config");
            string xmlPath = "Modules/Module";

            XPathDocument doc = new XPathDocument(xmlFile);
            XPathNavigator nav = doc.CreateNavigator();
            XPathExpression expr = nav.Compile(xmlPath);
            XPathNodeIterator iter = nav.Select(expr);
            // The search starts from 0, so when no module has a numeric ChannelID the result is 0
            // and every positive SortNum is shifted.
            int iMax = 0;
            while (iter.MoveNext())
            {
                Regex regex = new Regex(@"^[0-9]+$");
                if (regex.Match(iter.Current.GetAttribute("ChannelID", "")).Success)
                {
                    // A matched module with a missing or non-numeric SortNum makes Convert.ToInt32
                    // throw FormatException.
                    int i = Convert.ToInt32(iter.Current.GetAttribute("SortNum", ""));
                    if (i > iMax)
                    {
                        iMax = i;
                    }
                }
            }
            // Example: channel modules sorted 1 to 3 and another module at 4 give iMax 3. The
            // displacement moves 4 to 5, so slot 4 is free and 3 is returned.
            DisplaceSortNumber(iMax);
            return iMax;
        }

        /// <summary>
        /// 向上或向下顺延
        /// </summary>
        public static void DisplaceSortNumber(int iMax)
        {
            // Adds one to every Module SortNum above iMax, whatever its ChannelID, and always
            // saves. All higher values move together, so their order is kept and iMax + 1 becomes
            // free.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);

            string xmlpath = "Modules/Module";
            XmlNodeList xmlnl = xmldoc.SelectNodes(xmlpath);
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                // Every Module here, channel or not, needs a numeric SortNum; an empty one throws
                // FormatException.
                int i = Convert.ToInt32(xmlelem.GetAttribute("SortNum"));
                if (i > iMax)
                {
                    xmlelem.SetAttribute("SortNum", Convert.ToString(i + 1));
                }
            }
            xmldoc.Save(sMenuConfigFile);
        }

        /// <summary>
        /// 设置自定义菜单的状态
        /// </summary>
        /// <param name="sMenuID"></param>
        /// <param name="iIsParent">是否顶级菜单 1--是,0--不是</param>
        /// <returns></returns>
        public static string SetCustomMenu(string sMenuID, int iIsParent)
        {
            // Toggles Enable on the node whose KeyID equals sMenuID. It returns 0 when the node is
            // switched off and 1 when it is switched on. It returns an empty string when nothing
            // matched, and then the file is not saved.
            string sReturn = "";
            string[] arrMenuID;
            bool bIsAdmin = true;
            // An ID containing an underscore names an admin menu and is split on it; any other ID
            // is a member menu and is split on the pipe.
            if (sMenuID.IndexOf('_') >= 0)
            {
                arrMenuID = sMenuID.Split('_');                
            }
            else 
            {
                arrMenuID = sMenuID.Split('|');
                bIsAdmin = false;
            }

            #region
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");
            xmldoc.Load(sMenuConfigFile);
            string xmlpath = "Modules/Module";

            // When iIsParent is not 0, the search stays on the Module elements. For a child menu,
            // a second ID part of 0 targets the AdminMenus or MemberMenus container, and any other
            // value targets the Menu entries under it. For example, 5_0 searches
            // Modules/Module/AdminMenus and 5_3 searches Modules/Module/AdminMenus/Menu. An ID
            // with no separator has no second part, so this branch throws
            // IndexOutOfRangeException.
            if (iIsParent == 0)
            {
                if (bIsAdmin)
                {
                    if (arrMenuID[1] == "0")
                    {
                        xmlpath += "/AdminMenus";

                    }
                    else
                    {
                        xmlpath += "/AdminMenus/Menu";
                    }
                }
                else
                {
                    if (arrMenuID[1] == "0")
                    {
                        xmlpath += "/MemberMenus";

                    }
                    else
                    {
                        xmlpath += "/MemberMenus/Menu";
                    }
                }
            }
            XmlNodeList xmlnl = xmldoc.SelectNodes(xmlpath);
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                string i = xmlelem.GetAttribute("KeyID");
                // The whole sMenuID, separators included, is compared with KeyID; the split only
                // chooses the search path.
                if (i == sMenuID)
                {
                    // A missing Enable reads as empty, which counts as enabled, so the first
                    // toggle of such a node disables it.
                    if (xmlelem.GetAttribute("Enable", "") != "false")
                    {
                        xmlelem.SetAttribute("Enable", "false");
                        sReturn = "0";
                    }
                    else
                    {
                        if (!xmlelem.HasAttribute("Enable")) xmlelem.SetAttributeNode("Enable", "");
                        xmlelem.SetAttribute("Enable", "true");
                        sReturn = "1";
                    }
                    // The file is saved at the first match and the loop stops, so a later
                    // duplicate KeyID is not toggled.
                    xmldoc.Save(sMenuConfigFile);
                    break;
                }
            }
            #endregion
            return sReturn;

        }


        /// <summary>
        /// 获取现有频道的列表
        /// </summary>
        /// <returns></returns>
        public static List<JcMenu> GetMenuList()
        {
            // Lists every Module as a JcMenu holding ChannelID and Name; a missing attribute gives
            // an empty string.
            List<JcMenu> list = new List<JcMenu>();
            string xmlFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");
            string xmlPath = "Modules/Module";

            XPathDocument doc = new XPathDocument(xmlFile);

            XPathNavigator nav = doc.CreateNavigator();

            XPathExpression expr = nav.Compile(xmlPath);

            // The sort is numeric, so SortNum 10 follows 9 instead of falling between 1 and 2 as
            // text order would put it.
            expr.AddSort("@SortNum", System.Xml.XPath.XmlSortOrder.Ascending, System.Xml.XPath.XmlCaseOrder.None, "", System.Xml.XPath.XmlDataType.Number);

            XPathNodeIterator iter = nav.Select(expr);
            while (iter.MoveNext())
            {
                JcMenu menu = new JcMenu();
                string sChannelID = iter.Current.GetAttribute("ChannelID", "");
                string sMenuName = iter.Current.GetAttribute("Name", "");
                menu.ChannelID = sChannelID;
                menu.MenuName = sMenuName;
                list.Add(menu);
            }
            return list;
        }



        /// <summary>
        /// 删除指定频道
        /// </summary>
        /// <param name="iChannelID"></param>
        #region public static void RemoveChannel(int iChannelID)
        public static void RemoveChannel(int iChannelID)
        {
            // Deletes the first direct child of Modules whose ChannelID equals the given ID, and
            // saves even when nothing matched.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);

            string xmlpath = "Modules";
            // Every child of Modules is cast to XmlElement below, so only elements may sit there;
            // a missing Modules node throws NullReferenceException.
            XmlNodeList xmlnl = xmldoc.SelectSingleNode(xmlpath).ChildNodes;
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                string i = xmlelem.GetAttribute("ChannelID");
                if (i == iChannelID.ToString())
                {
                    xmlnd.ParentNode.RemoveChild(xmlnd);
                    // Leaving the loop right after RemoveChild avoids walking on through the live
                    // child list that was just changed.
                    break;
                }
            }
            xmldoc.Save(sMenuConfigFile);
        }
        #endregion
        /// <summary>
        /// 删除所有频道(除栏目,但不包括个性化管理菜单)
        /// </summary>
        #region public static void RemoveAllChannel()
        public static void RemoveAllChannel()
        {
            // Removes every Module whose ChannelID is a positive integer. For example, 12 is
            // removed, while 0, an empty value or text is kept.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);
            string xmlpath = "Modules/Module";
            XmlNodeList xmlnl = xmldoc.SelectNodes(xmlpath);
            foreach (XmlNode xmlnd in xmlnl)
            {

                XmlElement xmlelem = (XmlElement)xmlnd;
                string i = xmlelem.GetAttribute("ChannelID");
                Regex regex = new Regex(@"^[0-9]+$");
                if (regex.Match(i).Success)
                {
                    // A digit string beyond the int range makes Convert.ToInt32 throw
                    // OverflowException.
                    if (Convert.ToInt32(i) > 0)
                    {
                        xmlnd.ParentNode.RemoveChild(xmlnd);
                    }
                }

            }
            xmldoc.Save(sMenuConfigFile);
        }

        #endregion
        /// <summary>
        /// 更新频道菜单标题
        /// </summary>
        /// <param name="iChannelID">频道ID</param>
        /// <param name="sRemark">标题</param>
        #region public static void UpdateChannel(int iChannelID, string sName)
        public static void UpdateChannel(int iChannelID, string sRemark)
        {
            // Sets only the Title of the matching module's AdminMenus element; its child menus
            // keep their titles.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);

            string xmlpath = "Modules";
            XmlNodeList xmlnl = xmldoc.SelectSingleNode(xmlpath).ChildNodes;
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                string i = xmlelem.GetAttribute("ChannelID");
                // If the matching module has no AdminMenus child, the cast yields null and
                // SetAttribute throws NullReferenceException.
                if (i == iChannelID.ToString())
                {
                    ((XmlElement)xmlelem.SelectSingleNode("AdminMenus")).SetAttribute("Title", sRemark);
                    break;
                }
            }
            // The file is written even when no module matched.
            xmldoc.Save(sMenuConfigFile);
        }
        #endregion
        /// <summary>
        /// 更新频道全部菜单标题
        /// </summary>
        /// <param name="iChannelID">频道ID</param>
        /// <param name="sRemark">标题</param>
        /// <param name="sItemName">项目名称</param>
        #region public static void UpdateChannel(int iChannelID, string sName,string sItemName)
        public static void UpdateChannel(int iChannelID, string sRemark, string sItemName)
        {
            // Sets the AdminMenus title to sRemark, then rebuilds each child Menu title from
            // sItemName according to the keyword the title already holds.
            XmlDocument xmldoc = new XmlDocument();
            string sMenuConfigFile = HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config");

            xmldoc.Load(sMenuConfigFile);

            string xmlpath = "Modules";
            XmlNodeList xmlnl = xmldoc.SelectSingleNode(xmlpath).ChildNodes;
            foreach (XmlNode xmlnd in xmlnl)
            {
                XmlElement xmlelem = (XmlElement)xmlnd;
                string i = xmlelem.GetAttribute("ChannelID");
                if (i == iChannelID.ToString())
                {
                    XmlElement xmlelemMenu = (XmlElement)xmlelem.SelectSingleNode("AdminMenus");
                    string sTitle;
                    //设置管理中心菜单
                    xmlelemMenu.SetAttribute("Title", sRemark);
                    //设置子菜单
                    foreach (XmlNode xmlndMenu in xmlelemMenu.ChildNodes)
                    {

                        XmlElement xmlelemChild = (XmlElement)xmlndMenu;
                        sTitle = xmlelemChild.GetAttribute("Title");
                        string sNewTitle = "";
                        // The tests run in this order and the first hit wins. Example with
                        // sItemName 文章: 发布新的新闻 becomes 发布新的文章, 新闻栏目管理 becomes 文章栏目管理, and 新闻类别管理
                        // becomes 文章专题管理. A title with none of the keywords becomes 管理所有文章.
                        string[] arrmenu = { "发布新的", "管理所有", "待审核的", "栏目管理", "专题管理" };//注意:arrmenu[3]和arrmenu[4],这两项都放在后面，因为：管理所有文章/类别,会影响“类别管理”的判断,解决类似问题
                        string[] arrmenu2 = { "类别管理" };
                        if (sTitle.IndexOf(arrmenu[0]) >= 0)
                        {
                            sNewTitle = arrmenu[0] + sItemName;
                        }
                        else if (sTitle.IndexOf(arrmenu[1]) >= 0)
                        {
                            sNewTitle = arrmenu[1] + sItemName;
                        }
                        else if (sTitle.IndexOf(arrmenu[2]) >= 0)
                        {
                            sNewTitle = arrmenu[2] + sItemName;
                        }
                        else if (sTitle.IndexOf(arrmenu[3]) >= 0)
                        {
                            sNewTitle = sItemName + arrmenu[3];
                        }
                        else if (sTitle.IndexOf(arrmenu[4]) >= 0 || sTitle.IndexOf(arrmenu2[0]) >= 0)
                        {
                            sNewTitle = sItemName + arrmenu[4];
                        }
                        else
                        {
                            sNewTitle = "管理所有" + sItemName;
                        }
                        xmlelemChild.SetAttribute("Title", sNewTitle);
                    }
                    break;
                }
            }
            // The file is saved even when no module matched.
            xmldoc.Save(sMenuConfigFile);
        }
        #endregion
    }
}
