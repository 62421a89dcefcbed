/*
 * Keeps an in-memory list of channel settings, built when the type is first used and rebuilt on
 * demand, and answers lookups and URL building from it. The single instance is created in the
 * static constructor, and its private constructor loads every channel row into JcChannelInfo
 * objects. GetChannelInfo searches that list by id; both view path builders depend on it and
 * return an empty string for an unknown channel. ReloadChannelList clears and refills the same
 * list object, so references handed out by ChannelList see the new contents.
 */
using System;
using System.Collections.Generic;
using Just.DataBase;
using System.Text.RegularExpressions;
using Just.CmsKenel.DAL.Channel;
using Just.CmsKenel.Model;

namespace Just.CmsKenel
{
    /// <summary>
    /// 获取栏目和权限的管理
    /// </summary>
    public class JcChannelProvider
    {
        private static JcChannelProvider _ChannelProvider;
        static JcChannelProvider()
        {
            _ChannelProvider = new JcChannelProvider();
        }

        /// <summary>
        /// 频道栏目对象
        /// </summary>
        public static JcChannelProvider Current
        {
            get { return JcChannelProvider._ChannelProvider; }
        }

        private List<JcChannelInfo> _lstChannel = new List<JcChannelInfo>();

        /// <summary>
        /// Loading here means the first access to Current queries the database; an exception at
        /// that point surfaces as a TypeInitializationException, and the type stays unusable
        /// afterwards.
        /// </summary>
        private JcChannelProvider()
        {
            //启动加载
            ReloadChannelList();
        }


        /// <summary>
        /// 重新获取频道列表
        /// </summary>
        public List<JcChannelInfo> ReloadChannelList()
        {
            //进行频道读取操作
            JcChannelRSet myChannel = new JcChannelRSet();
            myChannel.Load();

            // Clearing the existing list instead of creating a new one keeps earlier ChannelList
            // references pointing at the current data.
            _lstChannel.Clear();

            while (myChannel.MoveNext())
            {
                JcChannelInfo model = new JcChannelInfo();
                model.BuildRuleClassList = myChannel["SClassListNameRule"].ToString();
                model.BuildRuleIndexExtend = myChannel["ExtendIndex"].ToString();
                model.BuildRuleList = myChannel["SListNameRule"].ToString();
                model.BuildRuleView = myChannel["SViewNameRule"].ToString();
                model.Catalog = myChannel["BuildCatalog"].ToString();
                model.ChannelID = myChannel["ID"].ToInt();
                model.ClassPageSize = myChannel["ClassPageSize"].ToInt();
                model.IndexTemplate = myChannel["IndexTemplate"].ToString();
                model.IsCreateHtml = myChannel["IsCreateHtml"].ToInt();
                model.ItemName = myChannel["ItemName"].ToString();
                model.ItemUnit = myChannel["ItemUnit"].ToString();
                model.ListTemplate = myChannel["ListTemplate"].ToString();
                model.ModuleID = myChannel["ModuleID"].ToInt();
                model.PageSize = myChannel["PageSize"].ToInt();
                model.Title = myChannel["Title"].ToString();
                model.ViewTemplate = myChannel["ViewTemplate"].ToString();

                _lstChannel.Add(model);
            }
            return _lstChannel;

        }

        /// <summary>
        /// 根据格式重新拼字符串
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <param name="iViewID"></param>
        /// <param name="tAddTime"></param>
        /// <returns></returns>
        public string GetChannelStaticViewPath(int iChannelID, int iViewID, DateTime tAddTime)
        {
            //获取指定频道设置
            JcChannelInfo channel = GetChannelInfo(iChannelID);
            // An unknown channel yields an empty path instead of throwing.
            if (channel == null) return string.Empty;

            //以下拼串只能是静态的情况
            string sNewPath = Regex.Replace(channel.BuildRuleView, @"\{(?<Rule>[^\}]+)\}", delegate(Match match)
            {
                //如果正则匹配成功
                if (match.Groups["Rule"].Success)
                {
                    // Placeholders are filled from the add time or the id without zero padding,
                    // and unknown ones become empty. The switch is case-sensitive, so "{id}"
                    // becomes empty even though the regex ignores case. Example: rule
                    // "{月}/{ID}.html" in the third month with id 42 gives "3/42.html".
                    switch (match.Groups["Rule"].Value)
                    {
                        case "年": return tAddTime.Year.ToString();
                        case "月": return tAddTime.Month.ToString();
                        case "日": return tAddTime.Day.ToString();
                        case "时": return tAddTime.Hour.ToString();
                        case "分": return tAddTime.Minute.ToString();
                        case "秒": return tAddTime.Second.ToString();
                        case "ID": return iViewID.ToString();
                    }
                }
                return "";
            }, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            //增加根目录和基本栏目目录
            sNewPath = JcGlobalMessage.GetMessage().RootPath + channel.Catalog + "/" + sNewPath;
            // The result is RootPath + Catalog + "/" + the expanded rule, so with RootPath "/" and
            // Catalog "soft" the example gives "/soft/3/42.html".
            return sNewPath;
        }

        /// <summary>
        /// 返回动态的访问页连接
        /// </summary>
        /// <param name="iChannelID">频道</param>
        /// <param name="iModule">模块 0新闻, 1软件, 2图片</param>
        /// <param name="iID">编号</param>
        /// <returns></returns>
        public string GetChannelDynamicViewPath(int iModule, int iChannelID, int iID)
        {
            string ViewParam = "";
            // Any module other than 0, 1 or 2 leaves the parameter name empty, producing a link
            // such as "/soft/View.aspx?=5".
            switch (iModule)
            {
                case 0:
                    ViewParam = "ArticleID";
                    break;
                case 1:
                    ViewParam = "SoftID";
                    break;
                case 2:
                    ViewParam = "PictureID";
                    break;
            }

            //获取指定频道设置
            JcChannelInfo myChannel = GetChannelInfo(iChannelID);
            if (myChannel == null) return string.Empty;
            string sNewPath = JcGlobalMessage.GetMessage().RootPath + myChannel.Catalog + "/View.aspx?" + ViewParam + "=" + iID.ToString();

            return sNewPath;
        }

        /// <summary>
        /// 获取指定频道信息
        /// </summary>
        /// <param name="iChannelID"></param>
        /// <returns></returns>
        public JcChannelInfo GetChannelInfo(int iChannelID)
        {
            // Returns null when the id is not loaded.
            return _lstChannel.Find(delegate(JcChannelInfo channel)
            {
                // Linear search; if two entries share an id, the first one found is returned.
                return channel.ChannelID == iChannelID;
            });
        }

        /// <summary>
        /// 顶级频道
        /// </summary>
        public List<JcChannelInfo> ChannelList
        {
            get
            {
                // Returns the live list, not a copy, so changes made by callers affect every later
                // lookup.
                return _lstChannel;
            }
        }
    }
}
