/*
 * Reads and changes JT_Article rows: the constructor binds a JcRecord to one article by ID, while
 * the static helpers each run a single SQL statement through JcDbFactory. Each helper catches any
 * failure and rethrows a plain Exception whose message names the article or member, so callers see
 * one exception type carrying the database error text.
 */
using System;
using Just.CmsKenel;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Article
{
    /// <summary>
    /// JcArticleRecord 数据结构处理类
    /// </summary>
    public class JcArticleRecord : JcRecord
    {
        public JcArticleRecord(int iID)
        {
            JTableName = "JT_Article";
            JKeyValue = iID;
        }
        /// <summary>
        /// 设置文章是否已生成HTML状态
        /// </summary>
        /// <param name="iArticleID">文章ID</param>
        /// <param name="iStatus">生成状态</param>
        /// <returns>0为失败,否则成功</returns>
        public static int UpdateHtmlStatus(int iArticleID, int iStatus)
        {
            try
            {
                // Both values are ints, so the statement text is built from their decimal forms;
                // the ExecuteNonQuery result is passed straight back to the caller.
                return JcDbFactory.ExecuteNonQuery("Update JT_Article Set IsMade=" + iStatus.ToString() + " Where ID=" + iArticleID.ToString());

            }
            catch (Exception ex)
            {
                throw new Exception("设置文章[ID:" + iArticleID.ToString() + "]是否已生成HTML出现异常："+ex.Message);
            }
        }

        /// <summary>
        /// 删除指定栏目的文章
        /// </summary>
        /// <param name="iArticleID">文章ID</param>
        /// <param name="sClassIDList">栏目ID列表</param>
        /// <returns></returns>
        public static int DeleteByClassID(int iArticleID, string sClassIDList)
        {
            try
            {
                // Only a list of digits and commas reaches the SQL, for example "3,7,12"; "3, 7"
                // (with a space) or an empty string fails the check.
                if (System.Text.RegularExpressions.Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
                {
                    return JcDbFactory.ExecuteNonQuery("delete from JT_Article Where id=" + iArticleID.ToString() + " and ClassID in (" + sClassIDList + ")");

                }
                // A rejected class list deletes nothing and returns 0 instead of throwing.
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("[JcArticleRecord.DeleteByClassID]删除文章[delete from JT_Article Where id=" + iArticleID.ToString() + " and ClassID in (" + sClassIDList + ")]出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 删除指定会员的所有文章
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
        /// <returns></returns>
        public static int DeleteByMemberID(string sMemberID)
        {
            try
            {
                // Quotes in the member ID are doubled so it stays inside the SQL string literal,
                // e.g. O'Neil becomes 'O''Neil'; only rows with isChecked=0 are removed.
                return JcDbFactory.ExecuteNonQuery("delete from JT_Article Where Adder = '" + sMemberID.Replace("'", "''") + "' and isChecked=0");

            }
            catch (Exception ex)
            {
                throw new Exception("删除指定会员[" + sMemberID + "]的所有文章出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 删除指定会员发表的ID号的文章
        /// </summary>
        /// <param name="iArticleID">ID</param>
        /// <param name="sMemberID">会员ID</param>
        /// <returns></returns>
        public static int DeleteByMemberID(int iArticleID, string sMemberID)
        {
            try
            {
                // Same quoting and isChecked=0 condition as the overload above, narrowed to the
                // single article ID.
                return JcDbFactory.ExecuteNonQuery("delete from JT_Article Where id=" + iArticleID.ToString() + " and Adder = '" + sMemberID.Replace("'", "''") + "' and IsChecked=0");
            }
            catch (Exception ex)
            {
                throw new Exception("删除指定会员[" + sMemberID + "]的篇号[" + iArticleID.ToString() + "]文章出错:" + ex.Message);
            }

        }
        /// <summary>
        /// 获取文章所属频道ID
        /// </summary>
        /// <param name="iArticleID">文章ID</param>
        /// <returns></returns>
        public static int GetChannelID(int iArticleID)
        {
            try
            {
                // The using block disposes the factory on every path, including both returns
                // below.
                using (JcDbFactory pDbFactory = new JcDbFactory())
                {
                    System.Data.DataTable pTable = pDbFactory.GetTable("Select ChannelID From JT_Article Where ID=" + iArticleID.ToString());
                    if (pTable.Rows.Count > 0)
                    {
                        // Convert.ToInt32 throws on a DBNull ChannelID, and the catch below
                        // rewraps that error.
                        return Convert.ToInt32(pTable.Rows[0][0]);
                    }
                    else
                    {
                        // -1 marks an article ID with no row.
                        return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("获取篇号[" + iArticleID.ToString() + "]文章所属频道出错:" + ex.Message);
            }

        }
    }

}
