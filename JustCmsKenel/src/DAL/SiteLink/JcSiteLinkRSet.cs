/*
 * Record set for the JT_SiteLink table, plus a static helper that counts its rows.
 */
using System.Data.OleDb;
using System.Web;

using Just;
using Just.Web;
using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.SiteLink
{
    /// <summary>
    /// 友情链接记录集操作类
    /// </summary>
    public class JcSiteLinkRSet : JcRSet
	{
		public JcSiteLinkRSet()
		{
			JTableName = "JT_SiteLink";
        }

        /// <summary>
        /// 统计当前站点共有多少个友情链接
        /// </summary>
        /// <returns></returns>
        public static string GetSiteLinkCount()
        {
            // Each call adds one to the logged-in member's Queries counter before the count runs.
            JcMemberRecord.GetLoginInfo().Queries += 1;
            // The query has no WHERE clause, so every row in JT_SiteLink is counted; the scalar is
            // returned as text.
            return JcDbFactory.ExecuteScalar("Select Count(*) from JT_SiteLink").ToString();
        }
	}
}
