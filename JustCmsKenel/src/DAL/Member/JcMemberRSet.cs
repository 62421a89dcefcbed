/*
 * Queries the member tables. SearchMemberList builds a WHERE clause from optional text filters and
 * loads matching rows from JT_MemberInfo. GetMemberCount counts rows in JT_Member for a time
 * window, and five wrappers return those counts as strings. Each count call also increments the
 * Queries counter on the current login info before running.
 */
using System;
using System.Web;

using Just.Utility;
using Just.DataBase;


namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberRSet : JcRSet
    {
        public JcMemberRSet()
        {
            JTableName = "JT_MemberInfo";
        }

        public void SearchMemberList(String sGroupID, String sMemberID, String sMemberName, string sBeginTime, string sEndTime, string sIsLock)
        {
            // '1=1' lets every filter append ' and ...' without tracking which comes first; group
            // '3' and name 'Li' give "1=1 and MemberGroup=3 and RealName like '%Li%'".
            string sSql = "1=1";
            if (!string.IsNullOrEmpty(sGroupID))
            {
                // A non-numeric group ID makes Convert.ToInt32 throw FormatException.
                sSql = sSql + " and MemberGroup=" + Convert.ToInt32(sGroupID).ToString();
            }
            if (!string.IsNullOrEmpty(sMemberID))
            {
                // Single quotes are doubled before the value goes inside the LIKE literal;
                // matching is by substring anywhere in the field.
                sSql =sSql + " and MemberID like '%" + sMemberID.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(sMemberName))
            {
                sSql = sSql + " and RealName like '%" + sMemberName.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(sBeginTime))
            {
                // Both time bounds are strict comparisons, with the text passed through
                // JcDbFactory.GetDBTime.
                sSql = sSql + " and RegTime > " + JcDbFactory.GetDBTime(sBeginTime);
            }
            if (!string.IsNullOrEmpty(sEndTime))
            {
                sSql = sSql + " and RegTime < " + JcDbFactory.GetDBTime(sEndTime);
            }
            if (!string.IsNullOrEmpty(sIsLock))
            {
                // Only the exact lowercase "true" selects locked members; any other non-empty
                // value selects unlocked ones, and an empty value applies no lock filter.
                if (sIsLock.Equals("true"))
                    sSql += " and IsLocked=1";
                else
                    sSql += " and IsLocked=0";
            }

            this.LoadWith(sSql, SqlOrderBy);
        }

        /// <summary>
        /// 取得会员统计信息
        /// </summary>
        /// <returns></returns>
        public static int GetMemberCount(TimeSpanOptions option)
        {
            try
            {
                String sSql = "";
                switch (option)
                {
                    case TimeSpanOptions.CurrentMonth:
                        // The month isn't zero-padded, so for the third month the pattern ends in
                        // '-3%'; matching relies on RegTime's text form beginning with year and
                        // month in that shape.
                        sSql = "select count(*) from JT_Member Where RegTime Like '" + DateTime.Now.Year + "-" + DateTime.Now.Month + "%'";
                        break;
                    case TimeSpanOptions.LastMonth:
                        sSql = "select count(*) from JT_Member Where RegTime Like '" + DateTime.Now.AddMonths(-1).Year + "-" + DateTime.Now.AddMonths(-1).Month + "%'";
                        break;
                    case TimeSpanOptions.CurrentDay:
                        // ToShortDateString follows the current culture's short date format, so
                        // the pattern changes with the server culture.
                        sSql = "select count(*) from JT_Member Where RegTime Like '" + DateTime.Now.ToShortDateString() + "%'";
                        break;
                    case TimeSpanOptions.LastDay:
                        sSql = "select count(*) from JT_Member Where RegTime Like '" + DateTime.Now.AddDays(-1).ToShortDateString() + "%'";
                        break;
                    default:
                        sSql = "select count(*) from JT_Member";
                        break;
                }
                // Incremented before the query runs, so a failing query is still counted.
                JcMemberRecord.GetLoginInfo().Queries++;

                return JcDbFactory.ExecuteScalar(sSql);
            }
            catch (Exception ex)
            {
                // Wraps any failure with a prefix naming the class and method.
                throw new Exception("[JcMemberRSet -> GetMemberCount]:" + ex.Message);
            }
        }

        /// <summary>
        /// 取得本月会员数
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentMonthCount()
        {
            // Each wrapper maps one TimeSpanOptions value to GetMemberCount and returns the count
            // as a string.
            return GetMemberCount(TimeSpanOptions.CurrentMonth).ToString();
        }
        /// <summary>
        /// 取得上月会员数
        /// </summary>
        /// <returns></returns>
        public static string GetLastMonthCount()
        {
            return GetMemberCount(TimeSpanOptions.LastMonth).ToString();
        }
        /// <summary>
        /// 取得昨日会员数
        /// </summary>
        /// <returns></returns>
        public static string GetLastDayCount()
        {
            return GetMemberCount(TimeSpanOptions.LastDay).ToString();
        }
        /// <summary>
        /// 取得今日会员数
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDayCount()
        {
            return GetMemberCount(TimeSpanOptions.CurrentDay).ToString();
        }
        /// <summary>
        /// All reaches the default case, which counts every row in JT_Member.
        /// </summary>
        public static string GetAllCount()
        {
            return GetMemberCount(TimeSpanOptions.All).ToString();
        }
    }
}
