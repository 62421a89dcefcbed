/*
 * Loads each channel's file-generation settings into memory and answers lookups by channel ID. The
 * constructor fills a list from every channel row, and GetChannelBuildRule scans that list. A
 * single shared fallback object is returned when no ID matches, and ReloadModel refills that same
 * object from one channel record. View, list and class-list rules are composed from a path
 * structure, a name rule and a file extension.
 */
using System;
using System.Collections.Generic;

namespace Just.CmsKenel.DAL.Channel
{
    using Just.DataBase;
    using CmsKenel.Model;
    using CmsKenel;

    /// <summary>
    /// 网站频道相关的工厂函数类
    /// @file jc_channel_rfactory.cs
    /// @date 2008-07-09 17:01
    /// </summary>
    public class JcChannelFactory
    {

        /// <summary>
        /// 构造函数，初始化架构规则
        /// </summary>
        public JcChannelFactory()
        {
            // The list is filled at construction, so a new factory already holds every channel's
            // rules.
            ReloadBuildRuleList();
        }
       
        /// <summary>
        /// This list is the cache that GetChannelBuildRule searches, and it is rebuilt only by
        /// ReloadBuildRuleList.
        /// </summary>
        private List<JcChannelInfo> _lst = new List<JcChannelInfo>();

        /// <summary>
        /// A single shared instance returned for unknown IDs and overwritten in place by
        /// ReloadModel. A miss therefore returns whatever ReloadModel last loaded, or a blank
        /// object if it never ran.
        /// </summary>
        private JcChannelInfo _model = new JcChannelInfo();

        /// <summary>
        /// 载入所用频道的架构规则列表
        /// </summary>
        /// <returns>架构规则列表</returns>
        public List<JcChannelInfo> GetChannelBuildRuleList()
        {
            // The live list itself is returned, so changes made by a caller alter the cached
            // rules.
            return _lst;
        }

        /// <summary>
        /// 根据频道ID获取架构规则
        /// </summary>
        /// <param name="iID">频道ID</param>
        /// <returns></returns>
        public JcChannelInfo GetChannelBuildRule(int iID)
        {
            // The scan is linear and the first matching ChannelID wins.
            foreach (JcChannelInfo m in _lst)
            {
                if (m.ChannelID == iID)
                {
                    return m;
                }
            }
            return _model;
        }

        /// <summary>
        /// 载入频道文件架构生成规则
        /// </summary>
        public void ReloadBuildRuleList()
        {
            try
            {
                // Clearing first keeps repeated reloads from duplicating entries. If a row fails
                // partway, the list is left holding only the rows read so far.
                _lst.Clear();
                var rd = new JcChannelRSet();
                rd.Load();
                while (rd.MoveNext())
                {
                    var m = new JcChannelInfo();
                    m.Title = rd["Title"].ToString();
                    // Numeric columns go through Convert.ToInt32 on their text, so an empty or
                    // non-numeric value throws and surfaces through the catch below.
                    m.ModuleID = Convert.ToInt32(rd["ModuleID"].ToString());
                    m.IsCreateHtml = Convert.ToInt32(rd["IsCreateHtml"].ToString());
                    m.ChannelID = Convert.ToInt32(rd["ID"].ToString());
                    m.Catalog = rd["BuildCatalog"].ToString();
                    // A view structure of exactly "/" is dropped, so structure "/", name rule "N"
                    // and extension "htm" give "N.htm". The list rules below do not drop "/" this
                    // way.
                    m.BuildRuleView = (rd["SViewStructure"].ToString() == "/" ? "" : rd["SViewStructure"].ToString())
                                + rd["SViewNameRule"].ToString() + "." + rd["ExtendView"].ToString();
                    m.BuildRuleClassList = (rd["SListStructure"].ToString()) + 
                                rd["SClassListNameRule"].ToString() + "." + rd["ExtendList"].ToString();
                    m.BuildRuleList = (rd["SListStructure"].ToString())
                                + rd["SListNameRule"].ToString() + "." + rd["ExtendList"].ToString();
                    m.PageSize = Convert.ToInt32(rd["PageSize"].ToString());
                    m.ClassPageSize = Convert.ToInt32(rd["ClassPageSize"].ToString());
                    m.ItemName = rd["ItemName"].ToString();
                    m.ItemUnit = rd["ItemUnit"].ToString();
                    m.BuildRuleIndexExtend = rd["ExtendIndex"].ToString();
                    _lst.Add(m);
                }
            }
            catch (Exception err)
            {
                throw new Exception("[JcChannelFactory->ReloadList]" + err.Message);
            }
        }

        /// <summary>
        /// 根据频道ID载入频道配置信息
        /// </summary>
        /// <param name="iID"></param>
        public void ReloadModel(int iID)
        {
            // This method has no catch block. If the ID has no record, the shared _model keeps its
            // previous values.
            JcChannelRecord rd = new JcChannelRecord(iID);
            rd.FillTable();
            if (!rd.EOF)
            {
                // Fields are overwritten on the shared instance, so any reference already handed
                // out by GetChannelBuildRule's fallback sees the new values.
                _model.Title = rd["Title"].ToString();
                _model.ModuleID = Convert.ToInt32(rd["ModuleID"].ToString());
                _model.IsCreateHtml = Convert.ToInt32(rd["IsCreateHtml"].ToString());
                _model.ChannelID = Convert.ToInt32(rd["ID"].ToString());
                _model.Catalog = rd["BuildCatalog"].ToString();
                _model.BuildRuleView = (rd["SViewStructure"].ToString() == "/" ? "" : rd["SViewStructure"].ToString())
                                + rd["SViewNameRule"].ToString() + "." + rd["ExtendView"].ToString();
                _model.BuildRuleClassList = (rd["SListStructure"].ToString()) +
                            rd["SClassListNameRule"].ToString() + "." + rd["ExtendList"].ToString();
                _model.BuildRuleList = (rd["SListStructure"].ToString())
                            + rd["SListNameRule"].ToString() + "." + rd["ExtendList"].ToString();
                _model.PageSize = Convert.ToInt32(rd["PageSize"].ToString());
                _model.ClassPageSize = Convert.ToInt32(rd["ClassPageSize"].ToString());
                _model.ItemName = rd["ItemName"].ToString();
                _model.ItemUnit = rd["ItemUnit"].ToString();
                _model.BuildRuleIndexExtend = rd["ExtendIndex"].ToString();           	
            }
        }
    }
}
