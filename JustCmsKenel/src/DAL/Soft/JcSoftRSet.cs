/*
 * Queries and updates software entries in JT_Soft. The constructor points the record set at a
 * derived table that joins each entry to its class, so searches can filter on the class tree and
 * read the class name. The SearchSoft overloads all funnel into the channel-aware version. That
 * version builds a Where clause from whichever filters are not -1 or empty and passes it, with a
 * sort order, to LoadWith. Static helpers delete entries, set status flags and count entries per
 * period, each sending SQL through JcDbFactory; the nested enums supply column names and sort
 * choices.
 */
using System;
using System.Text.RegularExpressions;

using Just.DataBase;
using Just.CmsKenel.DAL.Member;
namespace Just.CmsKenel.DAL.Soft
{
    public class JcSoftRSet:JcRSet
    {
        public JcSoftRSet()
        {
            // The left join keeps entries whose class row is missing, with ClassName and ClassTree
            // null; the alias JVSoft lets the subquery stand where a table name is expected.
            JTableName = "(select a.*,b.title as ClassName,b.tree as ClassTree from JT_Soft a left join JT_Class b on a.ClassID=b.ID) JVSoft";
        }

        public void SearchSoft(string sAdder)
        {
            // Lists the entries added by one member, newest first, with every other filter
            // switched off by -1.
            SearchSoft(sAdder, SearchOptions.Adder, "", -1, -1, -1, -1, -1, OrderOptions.AddTimeDesc);
        }
        public void SearchSoft(string sAdder, string sClassIDList)
        {
            SearchSoft(sAdder, SearchOptions.Adder, sClassIDList, -1, -1, -1, -1, -1, OrderOptions.AddTimeDesc);
        }
        public void SearchSoft(string sKeyword,SearchOptions option,
            string sClassIDList,int iClassID,int isChecked,
            int isTop,int isHot,int isCommend,OrderOptions order)
        {
            SearchSoft(-1, sKeyword, option, sClassIDList, iClassID, isChecked, isTop, isHot, isCommend, order);
        }
        public void SearchSoft(int iChannelID, string sKeyword, SearchOptions option,
            string sClassIDList,int iClassID, int isChecked,
            int isTop, int isHot, int isCommend, OrderOptions order)
        {
            // Starting with 1=1 lets every filter below be appended with a leading and, whether or
            // not earlier filters applied.
            string sWhere = "1=1";
            string sOrder="";
            //设置频道条件
            if (iChannelID > -1)
            {
                sWhere += " and ChannelID=" + iChannelID;
            }
            //设置标题条件
            if (sKeyword != null && sKeyword.Length>0)
            {
                // The enum name becomes the column name, e.g. Title with keyword abc gives Title
                // like '%abc%'; single quotes in the keyword are doubled.
                sWhere += " and " + option.ToString() + " like '%" + sKeyword.Replace("'", "''") + "%'";
            }
            //设置类别条件
            if (sClassIDList != null && Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
            {
                // This is reached only for lists made of digits and commas such as 3,5,9; any
                // other list, including an empty one, adds no class filter.
                sWhere += " and ClassID in (" + sClassIDList + ")";
            }
            //设置隶属类别条件
            if (iClassID != -1)
            {
                // Matches entries whose class tree contains the ID between pipes, so class 7
                // matches |1|7| but not |17|.
                sWhere += " and ClassTree like '%|" + iClassID + "|%'";
            }
            //设置状态条件
            if (isChecked != -1)
            {
                // Each status filter uses the given value as is; -1 means that column is not
                // filtered.
                sWhere += " and isChecked=" + isChecked;
            }
            if (isTop != -1)
            {
                sWhere += " and isTop=" + isTop;
            }
            if (isHot != -1)
            {
                sWhere += " and isHot=" + isHot;
            }
            if (isCommend != -1)
            {
                sWhere += " and isCommend=" + isCommend;
            }
            //设置排序条件
            switch (order)
            {
                // Each order breaks ties by id descending, so rows with equal AddTime or hits keep
                // a fixed order; OrderOptions.Default equals AddTimeDesc and lands in that case.
                case OrderOptions.AddTimeAsc :
                    sOrder = " AddTime asc,id desc";
                    break;
                case OrderOptions.AddTimeDesc :
                    sOrder = " AddTime desc,id desc";
                    break;
                case OrderOptions.HitsAsc :
                    sOrder = " hits asc,id desc";
                    break;
                case OrderOptions.HitsDesc :
                    sOrder = " hits desc,id desc";
                    break;
            }
            //查找记录
            LoadWith(sWhere, sOrder);
        }
        /// <summary>
        /// 搜索类型
        /// </summary>
        /// <param name="sSearchType"></param>
        /// <returns></returns>
        public static SearchOptions GetSearchType(string sSearchType)
        {
            // Matching ignores case, and an unrecognised type falls back to Adder; a null argument
            // throws when it is lowercased.
            sSearchType = sSearchType.ToLower();
            SearchOptions type = SearchOptions.Adder;
            switch (sSearchType)
            {
                case "title":
                    type = SearchOptions.Title;
                    break;
                case "content":
                    type = SearchOptions.Content;
                    break;
                case "adder":
                    type = SearchOptions.Adder;
                    break;
                case "author":
                    type = SearchOptions.Author;
                    break;
            }
            return type;
        }
        public static int DeleteArtilce(string sIDList)
        {
            // With no member or class restriction, the ID list is the only filter.
            return DeleteArtilce(sIDList, "", "");
        }
        public static int DeleteArtilce(string sIDList, string sMemberID)
        {
            return DeleteArtilce(sIDList, sMemberID, "");
        }
        public static int DeleteArtilce(string sIDList, string sMemberID, string sClassIDList)
        {
            string sSQL = "";
            int iReturnValue = 0;
            try
            {
                // An ID list that is not all digits and commas skips the delete entirely, and 0 is
                // returned.
                if (Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    sSQL = "delete from JT_Soft Where ID in (" + sIDList + ")";
                    // An empty member ID removes the Adder restriction; otherwise only that
                    // member's entries are deleted.
                    if (sMemberID.Length > 0)
                    {
                        sSQL += " and Adder='" + sMemberID.Replace("'", "''") + "'";
                    }
                    // The class list is optional: an empty string fails the pattern and adds
                    // nothing.
                    if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
                    {
                        sSQL += " and ClassID in(" + sClassIDList + ")";
                    }
                    iReturnValue = JcDbFactory.ExecuteNonQuery(sSQL);
                }
            }
            catch (Exception e)
            {
                // The message carries the SQL built so far, which is still empty if the failure
                // came before the statement was assembled.
                throw (new Exception("批量删除[" + sSQL + "]软件时出错：" + e.Message));
            }
            return iReturnValue;
        }
        /// <summary>
        /// 设置软件状态 如置顶  审核
        /// </summary>
        /// <param name="sIDList"></param>
        /// <param name="status"></param>
        /// <param name="iValue"></param>
        /// <returns></returns>
        public static int SetSoftStatus(string sIDList, SoftStatus status, int iValue ,string sMemberID, string sClassIDList)
        {
            string sSQL = "";
            int iReturnValue = 0;
            try
            {
                if (Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    // The enum name is the column to set, e.g. isTop with value 1 and list 4,8
                    // gives Update JT_Soft Set isTop=1 Where ID in (4,8); the same member and
                    // class restrictions as in deletion then apply.
                    sSQL = "Update JT_Soft Set " + status.ToString() + "=" + iValue + " Where ID in (" + sIDList + ")";
                    if (sMemberID.Length > 0)
                    {
                        sSQL += " and Adder='" + sMemberID.Replace("'", "''") + "'";
                    }
                    if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
                    {
                        sSQL += " and ClassID in(" + sClassIDList + ")";
                    }
                    iReturnValue = JcDbFactory.ExecuteNonQuery(sSQL);
                }
            }
            catch (Exception e)
            {
                throw (new Exception("批量管理软件状态[" + sSQL + "]软件时出错：" + e.Message));
            }
            return iReturnValue;
        }
       
        //获得各种范围内的软件数
        public static int GetSoftCount(TimeSpanOptions option)
        {

            try
            {
                string sWhere = "";
                switch (option)
                {
                    case TimeSpanOptions.CurrentMonth:
                        // Matches the text of AddTime against a prefix made of the current year, a
                        // dash and the month number without padding.
                        sWhere = "select count(*) from JT_Soft Where AddTime Like '" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "%'";
                        break;
                    case TimeSpanOptions.LastMonth:
                        sWhere = "select count(*) from JT_Soft Where AddTime Like '" + System.DateTime.Now.AddMonths(-1).Year + "-" + System.DateTime.Now.AddMonths(-1).Month + "%'";
                        break;
                    case TimeSpanOptions.CurrentDay:
                        // The day prefix comes from ToShortDateString, so its format follows the
                        // current culture.
                        sWhere = "select count(*) from JT_Soft Where AddTime Like '" + System.DateTime.Now.ToShortDateString() + "%'";
                        break;
                    case TimeSpanOptions.LastDay:
                        sWhere = "select count(*) from JT_Soft Where AddTime Like '" + System.DateTime.Now.AddDays(-1).ToShortDateString() + "%'";
                        break;
                    default:
                        // The All option, and any other value, counts every row.
                        sWhere = "select count(*) from JT_Soft";
                        break;
                }
                // Each count adds one to the current login's Queries tally before the query runs.
                JcMemberRecord.GetLoginInfo().Queries += 1;
                return JcDbFactory.ExecuteScalar(sWhere);
            }
            catch (Exception e)
            {
                throw (new Exception("[JcSoftRSet -> GetSoftCount]:" + e.Message));
            }
        }
        //获得某个时间段内添加的软件数
        public static string GetCurrentMonthCount()
        {
            // These wrappers return the period counts as strings.
            return GetSoftCount(TimeSpanOptions.CurrentMonth).ToString();
        }
        public static string GetLastMonthCount()
        {
            return GetSoftCount(TimeSpanOptions.LastMonth).ToString();
        }
        public static string GetLastDayCount()
        {
            return GetSoftCount(TimeSpanOptions.LastDay).ToString();
        }
        public static string GetCurrentDayCount()
        {
            return GetSoftCount(TimeSpanOptions.CurrentDay).ToString();
        }
        public static string GetAllCount()
        {
            return GetSoftCount(TimeSpanOptions.All).ToString();
        }
        //---------------------------------------------------------------------------------------------
        //搜索架构---------------
        public enum SearchOptions
        {
            /// <summary>
            /// These names are inserted verbatim as column names in the keyword filter, so renaming
            /// a member changes the column that is searched.
            /// </summary>
            Title,
            Content,
            Author,
            Adder
        }
        //排序架构--------------
        public enum OrderOptions
        {
            AddTimeDesc,
            AddTimeAsc,
            HitsDesc,
            HitsAsc,
            /// <summary>
            /// Default is an alias of AddTimeDesc, not a separate value.
            /// </summary>
            Default = AddTimeDesc
        }
        //--状态--
        public enum SoftStatus
        {
            /// <summary>
            /// These names are used verbatim as the column that SetSoftStatus updates.
            /// </summary>
            isTop,
            isHot,
            isCommend,
            isChecked
        }
    }
}
