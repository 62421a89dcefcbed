/*
 * Builds and runs article queries and bulk updates against JT_Article, with the results landing in
 * the base record set. The constructor points the record set at a derived table that joins each
 * article to its class, and every SearchArticle overload funnels into the channel-aware one. That
 * overload turns optional filters into a WHERE string and an ORDER BY string, then hands both to
 * LoadWith. The static members run their own SQL through JcDbFactory to delete articles, set
 * status flags and count articles for a time window. None of the static members depend on an
 * instance or on a prior Load call.
 */
using System;

namespace Just.CmsKenel.DAL.Article
{
    using Just.DataBase;

    /// <summary>
    /// jc_Article记录集对象
    /// 
    /// @file jc_article_rset.cs
    /// @date 2008-07-02 15:56
    /// </summary> 
    public class JcArticleRSet : JcRSet
    {
         #region 构造函数
         ///<summary>
         /// 说明:无参数构造函数
         ///</summary>
        public JcArticleRSet()
        {
            // The source is a subquery aliased JVArticle rather than a plain table. It adds
            // ClassName and ClassTree from JT_Class, and the ClassTree filter in SearchArticle
            // needs that column to exist.
            JTableName = "(select a.*,b.title as ClassName,b.tree as ClassTree from JT_Article a left join JT_Class b on a.ClassID=b.ID) JVArticle";
        }
        #endregion

        /// <summary>
        /// Each member name is written into the SQL as a column name by option.ToString(), so a
        /// member must spell an actual column of the joined view.
        /// </summary>
        public enum SearchOptions
        {
                Title,Content,Author,Adder
        }

        public enum OrderOptions
        {
                AddTimeDesc,AddTimeAsc,HitsDesc,HitsAsc,
                /// <summary>
                /// Desc has the same numeric value as AddTimeDesc, so it compares equal in
                /// SearchArticle and produces the "AddTime desc,id desc" ordering.
                /// </summary>
                Desc = AddTimeDesc
        }

        /// <summary>
        /// 文章的附属状态
        /// </summary>
        public enum ArticleStatus
        {
            /// <summary>
            /// SetArticleStatus writes these names straight into the SQL as column names, so each
            /// must match a JT_Article column.
            /// </summary>
            isTop,isHot,isCommend,isChecked
        }
        /// <summary>
        /// 搜索管理员发表的文章
        /// </summary>
        /// <param name="sAdder">管理员</param>
        /// <param name="iIsChecked">审核状态，0为未审核，1为已审核，-1为列出全部</param>
        public void SearchArticle(string sAdder, int iIsChecked)
        {
            // The administrator name is matched with LIKE '%…%', so it is a substring match: "ad"
            // also finds rows whose Adder is "admin". The empty class list fails the
            // digits-and-commas pattern and is skipped, and the -1 values switch off the class,
            // top, hot and commend filters.
            SearchArticle(sAdder, SearchOptions.Adder, "", -1, iIsChecked, -1, -1, -1, OrderOptions.AddTimeDesc);
        }

        /// <summary>
        /// 搜索所有管理员发表的文章列表
        /// </summary>
        /// <param name="sAdder">管理员</param>
        /// <param name="sClassIDList">类别ID列表</param>
        public void SearchArticle(string sAdder, string sClassIDList)
        {
            // Passing -1 for isChecked lists both checked and unchecked articles.
            SearchArticle(sAdder, SearchOptions.Adder, sClassIDList, -1, -1, -1, -1, -1, OrderOptions.AddTimeDesc);
        }

        /// <summary>
        ///  超级搜索（根据关键字，搜索选项，搜索的类别ID列表，指定类别ID，是否审核，是否置顶，是否热门，是否推荐，排序方式 搜索符合条件的文章）
        /// </summary>
        /// <param name="sKeyword">关键字</param>
        /// <param name="sClassIDList">搜索类别列表</param>
        /// <param name="option"></param>
        /// <param name="iClassID"></param>
        /// <param name="isChecked"></param>
        /// <param name="isTop"></param>
        /// <param name="isHot"></param>
        /// <param name="isCommend"></param>
        /// <param name="order"></param>
        public void SearchArticle(string sKeyword, SearchOptions option, string sClassIDList, int iClassID, int isChecked, int isTop, int isHot, int isCommend, OrderOptions order)
        {
            // A channel of -1 fails the "> -1" test in the next overload, so articles from every
            // channel are included.
            SearchArticle(-1, sKeyword, option, sClassIDList, iClassID, isChecked, isTop, isHot, isCommend, order);
        }

        /// <summary>
        ///  超级搜索（指定频道ID，根据关键字，搜索选项，搜索的类别ID列表，指定类别ID，是否审核，是否置顶，是否热门，是否推荐，排序方式 搜索符合条件的文章）
        /// </summary>
        /// <param name="iChannelID">频道ID</param>
        /// <param name="sKeyword">关键字</param>
        /// <param name="sClassIDList">搜索类别列表</param>
        /// <param name="option">搜索选项</param>
        /// <param name="iClassID">类别ID</param>
        /// <param name="isChecked">审核状态</param>
        /// <param name="isTop">置顶状态</param>
        /// <param name="isHot">热门状态</param>
        /// <param name="isCommend">推荐状态</param>
        /// <param name="order">排序状态</param>
        public void SearchArticle(int iChannelID, string sKeyword, SearchOptions option, string sClassIDList, int iClassID, int isChecked, int isTop, int isHot, int isCommend, OrderOptions order)
        {
            // The string starts as "1=1" so each optional filter can be appended as " and …"
            // without tracking whether it is the first.
            string sWhere = "1=1";
            string sOrder = "";
            // Only negative channel IDs disable the filter, so channel 0 still restricts the
            // results to ChannelID=0.
            if (iChannelID > -1)
            {
                sWhere += " and ChannelID=" + iChannelID;
            }

            // Null or empty keywords add no condition.
            if (sKeyword != null && sKeyword.Length > 0)
            {
                // Single quotes are doubled before embedding. For example, option Title with
                // keyword O'Neil appends " and Title like '%O''Neil%'".
                sWhere += " and " + option.ToString() + " like '%" + sKeyword.Replace("'", "''") + "%'";
            }
            // The list is used only if it consists solely of digits and commas. "3,5" appends "
            // and ClassID in (3,5)", while null, empty or space-containing lists are ignored
            // without error.
            if (sClassIDList != null && System.Text.RegularExpressions.Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
            {
                sWhere += " and ClassID in (" + sClassIDList + ")";
            }
            // This test is "!= -1", unlike the channel test, so any other negative value still
            // adds a filter.
            if (iClassID != -1)
            {
                // The ClassTree filter matches any row whose tree text contains the segment
                // "|ID|". For example, iClassID 7 gives like '%|7|%', which matches class 7 and
                // any row whose tree passes through it.
                sWhere += " and ClassTree like '%|" + iClassID.ToString() + "|%'";
            }
            if (isChecked != -1)
            {
                sWhere += " and isChecked=" + isChecked.ToString();
            }
            if (isTop != -1)
            {
                sWhere += " and isTop=" + isTop.ToString();
            }
            if (isHot != -1)
            {
                sWhere += " and isHot=" + isHot.ToString();
            }
            if (isCommend != -1)
            {
                sWhere += " and isCommend=" + isCommend.ToString();
            }
            // Each ordering appends "id desc" as a tie-breaker so rows with equal AddTime or hits
            // keep a stable order. An order value not listed here leaves sOrder empty.
            if (order == OrderOptions.AddTimeAsc)
            {
                sOrder = " AddTime asc,id desc";
            }
            else if (order == OrderOptions.AddTimeDesc)
            {
                sOrder = " AddTime desc,id desc";
            }
            else if (order == OrderOptions.HitsAsc)
            {
                sOrder = " hits asc,id desc";
            }
            else if (order == OrderOptions.HitsDesc)
            {
                sOrder = " hits desc,id desc";
            }
            LoadWith(sWhere, sOrder);
        }

        /// <summary>
        /// 根据搜索类型字符串获取搜索枚举值
        /// <param name="sSearchType">搜索类型</param>
        /// </summary>
        public static SearchOptions GetSearchType(string sSearchType)
        {
            // Lower-casing makes the match case-insensitive, so "Title" and "TITLE" both map to
            // SearchOptions.Title.
            sSearchType = sSearchType.ToLower();
            // Any string that matches none of the cases falls back to Adder.
            var so = SearchOptions.Adder;
            switch (sSearchType)
            {
                case "title":
                    so = SearchOptions.Title;
                    break;
                case "content":
                    so = SearchOptions.Content;
                    break;
                case "adder":
                    so = SearchOptions.Adder;
                    break;
                case "author":
                    so = SearchOptions.Author;
                    break;
            }
            return so;
        }

        #region 静态方法函数
        /// <summary>
        /// 批量删除文章
        /// </summary>
        /// <param name="sIDList">文章ID</param>
        /// <returns>返回删除数量</returns>
        public static int DeleteArtilce(string sIDList)
        {
            // The empty member ID and empty class list add no extra restriction in the
            // three-argument overload.
            return DeleteArtilce(sIDList, "", "");
        }
        /// <summary>
        /// 批量删除文章
        /// </summary> 
        /// <param name="sMemberID">会员ID，限制只能删除自己的文章</param>
        /// <returns>返回删除数量</returns>
        public static int DeleteArtilce(string sIDList, string sMemberID)
        {
            return DeleteArtilce(sIDList, sMemberID, "");
        }
        /// <summary>
        /// 批量删除文章
        /// </summary>
        /// <param name="sClassIDList">包含的类别ID</param>
        /// <returns>返回删除数量</returns>
        public static int DeleteArtilce(string sIDList, string sMemberID, string sClassIDList)
        {
            // sql is declared outside the try so the catch block can put the statement text into
            // its error message.
            string sql = "";
            int iDel = 0;
            try
            {
                // If the ID list is not purely digits and commas, no SQL runs and the method
                // returns 0 without raising an error.
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    sql = "delete from JT_Article Where ID in (" + sIDList + ")";
                    // A non-empty member ID limits deletion to rows whose Adder equals it, with
                    // quotes doubled.
                    if (sMemberID.Length > 0)
                    {
                        sql = sql + " and Adder='" + sMemberID.Replace("'", "''") + "'";
                    }
                    // The class restriction is optional. An empty or malformed list adds nothing,
                    // so deletion is then limited only by ID and member.
                    if (System.Text.RegularExpressions.Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
                    {
                        sql = sql + " and ClassID in(" + sClassIDList + ")";
                    }
                    // The value returned by ExecuteNonQuery is passed back to the caller as the
                    // delete count.
                    iDel = JcDbFactory.ExecuteNonQuery(sql);

                }
            }
            catch (Exception err)
            {
                // The original exception is not kept as an inner exception. Only its message
                // survives, prefixed with the SQL that failed.
                throw new Exception("批量删除[" + sql + "]文章时出错：" + err.Message);
            }
            return iDel;
        }



        /// <summary>
        /// 批量设置文章状态
        /// </summary>
        /// <param name="sIDList">文章ID的逗号分割</param>
        /// <param name="status">改变文章的目标状态</param>
        /// <param name="iValue">结果值</param>
        /// <param name="sMemberID">会员ID，限制只能操作自己的文章</param>
        /// <param name="sClassIDList">限制目标类别</param>
        /// <returns>返回设置数量</returns>
        public static int SetArticleStatus(string sIDList, ArticleStatus status, int iValue, string sMemberID, string sClassIDList)
        {
            string sql = "";
            int iDel = 0;
            try
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    // For example, status isTop, iValue 1 and IDs "4,9" give "Update JT_Article
                    // Set isTop=1 Where ID in (4,9)", before the optional member and class
                    // conditions are appended.
                    sql = "Update JT_Article Set " + status.ToString() + "=" + iValue.ToString() + " Where ID in (" + sIDList + ")";
                    if (sMemberID.Length > 0)
                    {
                        sql = sql + " and Adder='" + sMemberID.Replace("'", "''") + "'";
                    }
                    if (System.Text.RegularExpressions.Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
                    {
                        sql = sql + " and ClassID in(" + sClassIDList + ")";
                    }
                    // iDel holds the number of updated rows despite its name.
                    iDel = JcDbFactory.ExecuteNonQuery(sql);
                }
            }
            catch (Exception err)
            {
                throw new Exception("批量管理文章状态[" + sql + "]文章时出错：" + err.Message);
            }
            return iDel;
        }

        #region 统计专用字符串函数



        /// <summary>
        /// 获取文章数量
        /// </summary>
        /// <param name="option">时间过滤类型</param>
        /// <returns>返回统计值</returns>
        public static int GetArticleCount(TimeSpanOptions option)
        {
            try
            {
                string sWhere = "";
                // Despite its name, sWhere holds the complete COUNT statement for the chosen
                // window.
                switch (option)
                {
                    case TimeSpanOptions.CurrentMonth:
                        // Year and month are joined without zero-padding, so month 3 produces a
                        // pattern ending in "-3%". The count depends on AddTime's text form
                        // beginning the same way.
                        sWhere = "select count(*) from JT_Article Where AddTime Like '"
                       + System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month.ToString() + "%'";
                        break;
                    case TimeSpanOptions.LastMonth:
                        // AddMonths(-1) rolls January back to December of the previous year, so
                        // the year part changes with it.
                        sWhere = "select count(*) from JT_Article Where AddTime Like '"
                        + System.DateTime.Now.AddMonths(-1).Year.ToString() + "-" + System.DateTime.Now.AddMonths(-1).Month.ToString() + "%'";
                        break;
                    case TimeSpanOptions.CurrentDay:
                        // ToShortDateString follows the current culture, so the day patterns only
                        // match when AddTime's stored text starts with that same date format.
                        sWhere = "select count(*) from JT_Article Where AddTime Like '" + System.DateTime.Now.ToShortDateString() + "%'";
                        break;
                    case TimeSpanOptions.LastDay:
                        sWhere = "select count(*) from JT_Article Where AddTime Like '" + System.DateTime.Now.AddDays(-1).ToShortDateString() + "%'";
                        break;
                    default:
                        // TimeSpanOptions.All and any other value not listed count every article.
                        sWhere = "select count(*) from JT_Article";
                        break;

                }
                // The query counter on the logged-in member's info is bumped before the count
                // runs, so it is incremented even if the query then fails.
                Member.JcMemberRecord.GetLoginInfo().Queries += 1; //增加会员模型查询数量
                return JcDbFactory.ExecuteScalar(sWhere);
            }
            catch (Exception err)
            {
                throw new Exception("[JcArticleRSet -> GetArticleCount]:" + err.Message);
            }

        }
        /// <summary>
        /// 获取当前月份的统计值
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentMonthCount()
        {
            // These string wrappers return the same counts as GetArticleCount, converted with
            // ToString for callers that need text.
            return GetArticleCount(TimeSpanOptions.CurrentMonth).ToString();
        }
        /// <summary>
        /// 获取上月的统计值
        /// </summary>
        /// <returns></returns>
        public static string GetLastMonthCount()
        {
            return GetArticleCount(TimeSpanOptions.LastMonth).ToString();
        }
        /// <summary>
        /// 获取昨天的统计值
        /// </summary>
        /// <returns></returns>
        public static string GetLastDayCount()
        {
            return GetArticleCount(TimeSpanOptions.LastDay).ToString();
        }
        /// <summary>
        /// 获取今天的统计值
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDayCount()
        {
            return GetArticleCount(TimeSpanOptions.CurrentDay).ToString();
        }

        /// <summary>
        /// 获取全部的统计值
        /// </summary>
        /// <returns></returns>
        public static string GetAllCount()
        {
            return GetArticleCount(TimeSpanOptions.All).ToString();
        } 
        #endregion
        #endregion
    }
}
