/*
 * Data access for the JT_Soft table. An instance is bound to one row by ID, while the static
 * helpers each run a single UPDATE or DELETE and return the affected row count. Each helper wraps
 * any database error in a new Exception whose message names the operation and its arguments.
 */
using System;
using System.Data.OleDb;
using System.Text.RegularExpressions;

using Just;
using Just.Web;
using Just.DataBase;

using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.Soft
{
	/// <summary>
	/// 软件数据访问的操作类
	/// </summary>
	public class JcSoftRecord : JcRecord
	{
		public JcSoftRecord(int iID)
		{
			JTableName = "JT_Soft";
			JKeyValue = iID;
        }
        
        /// <summary>
        /// 设置软件是否已生成HTML静态文件
        /// </summary>
        /// <param name="iSoftID">软件ID</param>
        /// <returns>受影响的行数</returns>
        public static int UpdateHtmlStatus(int iSoftID, int iStatus)
        {
            try
            {
                // iStatus is written unchanged into IsMade. The result is the number of rows
                // updated, which is 0 when no row has that ID.
                return JcDbFactory.ExecuteNonQuery("Update JT_Soft Set IsMade=" + iStatus.ToString() + " Where ID=" + iSoftID.ToString());
            }
            catch (Exception e)
            {
                throw new Exception("设置软件[ID:" + iSoftID.ToString() + "]是否已生成HTML出现异常：" + e.Message);
            }
        }
        
		/// <summary>
		/// 根据栏目ID删除软件
		/// </summary>
		/// <param name="iSoftID">软件ID</param>
		/// <param name="sClassIDList">类别ID列表（如2，5，12）</param>
		public static int DeleteByClassID(int iSoftID, string sClassIDList)
		{
			try
			{
				// Only digits and commas pass, so "2,5,12" becomes the IN list. Anything else,
				// including an empty string, returns 0 without touching the database; a null list
				// makes IsMatch throw, and the catch rewraps that error.
				if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
				{
					return JcDbFactory.ExecuteNonQuery("delete from JT_Soft Where id=" + iSoftID.ToString() + " and ClassID in (" + sClassIDList + ")");
				}
				else
				{
					return 0;
				}
			}
			catch (Exception e)
			{
				throw new Exception("[JcSoftRecord.DeleteByClassID]删除软件[delete from JT_Soft Where id=" + iSoftID.ToString() + " and ClassID in (" + sClassIDList + ")]出错:" + e.Message);
			}
		}

		/// <summary>
		/// 根据会员ID删除他发表的所有软件
		/// </summary>
		/// <param name="sMemberID">会员ID</param>
		public static int DeleteByMemberID(string sMemberID)
		{
			try
			{
				// Single quotes are doubled so the value stays inside the SQL literal, for example
				// a'b becomes a''b. Every row whose Adder equals sMemberID is removed.
				return JcDbFactory.ExecuteNonQuery("delete from JT_Soft Where Adder = '" + sMemberID.Replace("'", "''") + "'");
			}
			catch (Exception e)
			{
				throw new Exception("删除指定会员[" + sMemberID + "]的所有软件出错:" + e.Message);
            }
		}

		/// <summary>
		/// 根据会员ID删除他发表的指定的一个软件
		/// </summary>
		/// <param name="sMemberID">会员ID</param>
		public static int DeleteByMemberID(int iSoftID, string sMemberID)
		{
			try
			{
				// Uses the same quote doubling, and the ID must match as well, so only rows with
				// both that ID and that Adder are deleted.
				return JcDbFactory.ExecuteNonQuery("delete from JT_Soft Where id=" + iSoftID + " and Adder = '" + sMemberID.Replace("'", "''") + "'");
			}
			catch (Exception e)
			{
				throw new Exception("删除指定会员[" + sMemberID + "]的篇号[" + iSoftID.ToString() + "]软件出错:" + e.Message);
            }
		}
	}
}
