/*
 * Reads and changes rows of the JT_PayLog table. The loaders build a WHERE text and pass it to the
 * inherited LoadWith, in descending id order, and the shorter overloads all route through
 * LoadPayLog(string, int). The static methods take a comma-separated ID list that must match a
 * digits, spaces and commas pattern, then run SQL directly through JcDbFactory. HandBackMoney
 * credits members before it deletes their log rows.
 */
using System;

namespace Just.CmsKenel.DAL.Pay
{
    using Just.DataBase;
    using System.Text.RegularExpressions;
    using System.Data;
    using Ajax;
    using Just.CmsKenel.DAL.Member;
    /// <summary>
    /// 充值卡相关记录集类
    /// 
    /// @file jc_jc_pay_rset.cs
    /// @date 2008-08-11 00:42
    /// </summary>
    public class JcPayRSet : JcRSet
    {
        #region 构造函数
        ///<summary>
        /// 说明:无参数构造函数
        ///</summary>
	    public JcPayRSet()
        {
            // Every instance loader reads this table; the static methods name JT_PayLog in their
            // own SQL text.
            JTableName = "JT_PayLog";
        }
        #endregion
        #region 网站开发中需要使用的函数或方法
        /// <summary>
        /// 载入需要审核的购物车的记录集
        /// </summary>
        /// <param name="sMemberID">购物车内会员ID</param>
        public void LoadCartProduct(string sMemberID)
        {
            // Status -1 is passed, so only rows whose status is exactly -1 load; the default
            // filter "status > -1" hides those rows.
            LoadPayLog(sMemberID, -1);
        }
        /// <summary>
        /// 载入所有的交易日志记录集
        /// </summary>
        public void LoadPayLog()
        {
            // -2 with an empty member ID keeps only the default filter, so every row with status
            // above -1 loads.
            LoadPayLog("", -2);
        }
        /// <summary>
        /// 载入状态为iStatus的所有交易日志记录集
        /// </summary>
        /// <param name="iStatus"></param>
        public void LoadPayLog(int iStatus)
        {
            LoadPayLog("", iStatus);
        }
        /// <summary>
        /// 载入会员的交易日志记录集
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
		public void LoadPayLog(string sMemberID)
        {
            LoadPayLog(sMemberID, -2);
        }
        /// <summary>
        /// 载入会员sMemberID，状态为iStatus的交易日志记录集
        /// </summary> 
        /// <param name="iStatus">状态，如果iStatus=-2,不对状态进行过滤</param>
        /// <param name="sMemberID">如果sMemberID为空，则不根据ID过滤</param>
        public void LoadPayLog(string sMemberID, int iStatus)
        {
            try
            {
                // This default is replaced, not extended, when a status is given.
                string sWhere = "status > -1";
                // Any iStatus of -1 or more becomes an exact match; -2 or less keeps the default.
                // For example, ("abc", 1) gives "status =1 and MemberID='abc'".
                if (iStatus > -2)
                {
                    sWhere = "status =" + iStatus.ToString();
                }
                if (sMemberID.Length > 0)
                {
                    // Single quotes are doubled, so O'Neil is sent as O''Neil.
                    sWhere = sWhere + " and MemberID='" + sMemberID.Replace("'", "''") + "'";
                }
                LoadWith(sWhere, "id desc");
            }
            catch (Exception ex)
            {
                // Only the inner message is kept in the new exception.
                throw new Exception("载入[" + sMemberID + "]状态为[" + iStatus.ToString() + "]的交易日志时出现异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 搜索购物记录
        /// </summary>
        /// <param name="iStatus">状态，如果为-2除去状态的过滤</param>
        /// <param name="iModuleID">模型，如果为-1不做模型过滤</param>
        /// <param name="sAdderList">搜索关键字</param>
        /// <param name="sProductName">产品名称</param>
        /// <param name="sBeginTime">搜索起始日期</param>
        /// <param name="sEndTime">搜索结束日期</param>
        /// <param name="iMinNewPrice">搜索最小价钱</param>
        /// <param name="iMaxNewPrice">搜索最大价钱</param>
        public void SearchPayLog(int iStatus, int iModuleID, string sAdderList, string sProductName,string sBeginTime,string sEndTime, int iMinNewPrice,int iMaxNewPrice)
        {
            try
            {
                string sWhere = "status > -1";
                if (iStatus > -2)
                {
                    sWhere = "status =" + iStatus.ToString();
                }
                // -1 or below leaves the module unfiltered.
                if (iModuleID > -1)
                {
                    sWhere = sWhere + " and ModuleID=" + iModuleID.ToString();
                }
                // An empty list fails this pattern, so no member filter is added.
                if (Regex.IsMatch(sAdderList, @"^[\w\,\s]+$"))
                {
                    // "a,b" becomes MemberID in ('a','b'). Spaces stay inside the items, so "a, b"
                    // yields ' b'.
                    sWhere = sWhere + " and MemberID in ('" + sAdderList.Replace(",", "','") + "')";
                }
                if (sProductName.Length > 0)
                {
                    sWhere = sWhere + " and ProductName Like '%" + sProductName.Replace("'", "''") + "%'";
                }
                if (sBeginTime.Length > 0)
                {
                    // The start bound is checked against Addtime, while the end bound below is
                    // checked against Endtime.
                    sWhere = sWhere + " and Addtime >= " + JcDbFactory.GetDBTime(sBeginTime);
                }
                if (sEndTime.Length > 0)
                {
                    sWhere = sWhere + " and Endtime <= " + JcDbFactory.GetDBTime(sEndTime);
                }
                // -1 disables each price bound; both bounds are inclusive, so 0 to 0 keeps only
                // free rows.
                if (iMinNewPrice > -1)
                {
                    sWhere = sWhere + " and NewPrice >= " + iMinNewPrice.ToString();
                }
                if (iMaxNewPrice > -1)
                {
                    sWhere = sWhere + " and NewPrice <= " + iMaxNewPrice.ToString();
                }
                LoadWith(sWhere, "id desc");
            }
            catch(Exception ex)
            {
                throw new Exception("搜索支付记录时出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 审核购物记录
        /// </summary>
        /// <param name="sIDList">审核列表</param>
        /// <param name="iStatus">审核的状态值</param>
        /// <returns>返回审核的数量</returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public static int CheckPayLog(string sIDList, int iStatus)
        {
            int result = 0;
            try
            {
                // The update runs only for status 0 or 1, a list matching the pattern, and a
                // successful admin check for payment-log management. Otherwise it returns 0.
                if (Regex.IsMatch(sIDList, @"^[\d\s\,]+$") && iStatus > -1 && iStatus < 2
                    && JcMemberRecord.CheckAdminPower("支付记录管理") == JcMemberLoginInfo.LoginStatus.Success)
                {
                    // The result is the affected row count from the database.
                    result = JcDbFactory.ExecuteNonQuery("Update JT_PayLog Set Status=" + iStatus + " where id in(" + sIDList + ")");                   
                }
            }
            catch (Exception ex)
            {
                throw new Exception("审核支付记录[" + sIDList + "]时出现异常" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 退还用户交易的所有金币，并删除该条记录
        /// </summary>
        /// <param name="sIDList">交易日志ID列表</param>
        /// <returns>返回处理的数量</returns>
        public static int HandBackMoney(string sIDList)
        {
            JcDbFactory dbSql = null;
            int iCount = 0;
            try
            {
                if (Regex.IsMatch(sIDList, @"^[\d\s\,]+$"))
                {
                    dbSql = new JcDbFactory();
                    // The column order matters, because the loop reads index 0 as MemberID, 1 as
                    // NewPrice and 2 as ProductNum.
                    DataTable dt = dbSql.GetTable("Select MemberID,NewPrice,ProductNum from JT_PayLog Where ID in(" + sIDList + ")");
                    if (null != dt)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each row adds NewPrice times ProductNum to the member's JMoney. For
                            // example, price 30 and quantity 2 adds 60. The row's status is not
                            // checked.
                            dbSql.ExecuteSql("Update JT_Member Set JMoney = JMoney + "
                                + Convert.ToString(Convert.ToInt32(dt.Rows[i][1]) * Convert.ToInt32(dt.Rows[i][2]))
                                + " Where MemberID='" + Convert.ToString(dt.Rows[i][0]).Replace("'", "''") + "'");
                        }
                        // The logs are deleted only after every refund statement has run.
                        dbSql.ExecuteSql("Delete from JT_PayLog Where ID in (" + sIDList + ")");
                        // The returned count is the number of rows read, not the number deleted.
                        iCount = dt.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("退还交易[" + sIDList + "]时出现异常：" + ex.Message);
            }
            finally 
            {
                // The connection is released on every path, including after an exception.
                if (null != dbSql)
                {
                    dbSql.DisposeConn();
                    dbSql = null;
                }
            }
            return iCount;
        }

        /// <summary>
        /// 删除交易日志
        /// </summary>
        /// <param name="sIDList"></param>
        /// <returns></returns>
        public static int DelPayLog(string sIDList)
        {
            int result = 0;
            try
            {
                // A list such as "1,,2" passes the pattern and reaches the database as written. An
                // empty list returns 0.
                if (Regex.IsMatch(sIDList, @"^[\d\s\,]+$"))
                {
                    // No money is returned here; use HandBackMoney for that.
                    result = JcDbFactory.ExecuteNonQuery("delete from JT_PayLog Where ID in(" + sIDList + ")");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("删除交易[" + sIDList + "]时出现异常：" + ex.Message);
            }
            return result;
        }
        
        #endregion
    }
}
