/*
 * Loads admin log rows from JT_AdminLog, filtered by an optional member id substring and an
 * optional open time range.
 */
using System;
using System.Data.SqlClient;
using Just.DataBase;

namespace Just.CmsKenel
{
    public class JcAdminLogRSet : JcRSet
    {
        public JcAdminLogRSet()
        {
            JTableName = "JT_AdminLog";
        }

        /// <summary>
        /// 搜索记录
        /// </summary>
        /// <param name="sMemberID">会员id</param>
        /// <param name="sBeginTime">开始时间</param>
        /// <param name="sEndTime">结束时间</param>
        public void SearchLog(string sMemberID,string sBeginTime,string sEndTime)
        {
            // Each filter is appended only when its argument is non-null and non-empty; with none,
            // 1=1 loads every row. Quotes in the member id are doubled, and both time bounds go
            // through JcDbFactory.GetDBTime and are exclusive.
            string sWhereExpress = "1=1";

            if (null != sMemberID && sMemberID.Length>0)
            {
                sWhereExpress = sWhereExpress + " and MemberID like '%" + sMemberID.Replace("'","''") + "%'";
            }
            if (null != sBeginTime && sBeginTime.Length > 0)
            {
                sWhereExpress = sWhereExpress + " and AddTime > " + JcDbFactory.GetDBTime(sBeginTime);
            }

            if (null != sEndTime && sEndTime.Length > 0)
            {
                sWhereExpress = sWhereExpress + " and AddTime < " + JcDbFactory.GetDBTime(sEndTime);
            }

            // SqlWhere is assigned before Load runs.
            SqlWhere = sWhereExpress;

            Load();

        }

    }
}
