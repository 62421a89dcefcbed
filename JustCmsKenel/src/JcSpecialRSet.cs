/*
 * A record set over JT_Special that lists topics by module, optionally filtered by a title
 * keyword, newest first. Its static delete removes the matching entries from JT_SpecialCollection
 * first and then the topics themselves. Both deletes use one JcDbFactory, and its connection is
 * released in a finally block.
 */
using System;

namespace Just.CmsKenel
{
    using DataBase;

    /// <summary>
    /// 专题相关记录集类
    /// 
    /// @file jc_special_rset.cs
    /// @date 2008-08-09 14:23
    /// </summary>
    public class JcSpecialRSet:JcRSet
    {
        /// <summary>
        /// 设置数据表
        /// </summary>
        public JcSpecialRSet()
        {
            JTableName = "JT_Special";
        }
        /// <summary>
        /// 根据模块ID iModuleID搜索记录集
        /// </summary>
        /// <param name="iModuleID"></param>
        public void LoadByModuleID(int iModuleID)
        {
           // Rows with the same addtime are ordered by descending id so the order is stable.
           LoadWith("ModuleID=" + iModuleID.ToString(), "addtime desc, id desc");
        }
        /// <summary>
        /// 搜索专题记录集
        /// </summary>
        /// <param name="iModuleID">专题id</param>
        /// <param name="sKeyword">关键字</param>
        public void SearchSpecial(int iModuleID, string sKeyword)
        {
           // Quotes in the keyword are doubled. An empty keyword gives like'%%', which matches
           // every row whose Title is not null.
           LoadWith("ModuleID=" + iModuleID.ToString() + " and Title like'%" + sKeyword.Replace("'", "''") + "%'"
                                  , "addtime desc, id desc");
        }
        #region 静态函数
        /// <summary>
        /// 批量删除专题
        /// </summary>
        /// <param name="sIDList">专题ID的逗号分割</param>
        /// <param name="iModuleID">专题所属的模型</param>
        /// <returns>返回删除数量</returns>
        public static int DeleteSpecials(string sIDList, int iModuleID)
        {
            string sSql = "";
            int iDel = 0;
            JcDbFactory dbSql = null;
            try
            {
                // A list that is not purely digits and commas runs no SQL and returns 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    // One factory instance is used for both statements so they share its
                    // connection, which the finally block disposes.
                    dbSql = new JcDbFactory();
                    //先删除包含专题
                    sSql = "delete from JT_SpecialCollection Where SpecialID in (" + sIDList + 
                        ") and ModuleID=" + iModuleID.ToString();
                    dbSql.ExecuteSql(sSql);
                    //再删除专题
                    sSql = "delete from JT_Special Where ID in (" + sIDList + ") and ModuleID=" + iModuleID.ToString();
                    // The returned count comes only from the JT_Special delete and does not
                    // include removed collection rows.
                    iDel = dbSql.ExecuteSql(sSql);

                }
            }
            catch (Exception err)
            {
                throw new Exception("批量删除[" + sSql + "]专题时出错：" + err.Message);
            }
            finally
            {
                // The connection is released whether the deletes succeed or throw. If the ID list
                // was rejected, dbSql is still null and nothing is released.
                if (null != dbSql)
                {
                    dbSql.DisposeConn();
                    dbSql = null;
                }
            }
            return iDel;
        }
        #endregion

    }
}
