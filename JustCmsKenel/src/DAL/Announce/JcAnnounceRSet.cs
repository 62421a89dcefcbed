/*
 * Binds a result set to the JT_Announce table and offers static counts of announcement rows for a
 * chosen period. GetAnnounceCount builds one count query for each TimeSpanOptions value, filtering
 * AddTime by a text prefix taken from the server clock. It then adds one to the logged-in member's
 * query counter and runs the query as a scalar. The five string helpers each pass one fixed option
 * and turn the resulting count into text.
 */
using System;
using Just.DataBase;
using Just.Web;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.Announce
{
	/// <summary>
	/// JcAnnounceRSet 结果集类定义。
	/// </summary>
	public class JcAnnounceRSet : JcRSet
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public JcAnnounceRSet()
		{
			this.JTableName = "JT_Announce";
		}
        #region 统计公告静态函数
        /// <summary>
        /// 获取公告统计信息
        /// </summary>
        /// <param name="option">统计周期</param>
        /// <returns></returns>
        public static int GetAnnounceCount(TimeSpanOptions option)
        {
            try
            {
                string sSql = "";
                switch (option)
                {
                    // The month is written without zero padding, so for the third month of year Y
                    // the pattern is 'Y-3%'. A match therefore depends on how AddTime reads as
                    // text.
                    case TimeSpanOptions.CurrentMonth:
                        sSql = "select count(*) from JT_Announce Where AddTime Like '"
                            + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "%'";
                        break;
                    // AddMonths(-1) also rolls the year back, so in the first month the pattern
                    // uses month 12 of the previous year.
                    case TimeSpanOptions.LastMonth:
                        sSql = "select count(*) from JT_Announce Where AddTime Like '"
                            + DateTime.Now.AddMonths(-1).Year.ToString() + "-" + DateTime.Now.AddMonths(-1).Month.ToString() + "%'";
                        break;
                    // This prefix is the short date string of the server's current culture, so its
                    // form follows that culture rather than the year-month form above.
                    case TimeSpanOptions.CurrentDay:
                        sSql = "select count(*) from JT_Announce Where AddTime Like '"
                            + DateTime.Now.ToShortDateString() + "%'";
                        break;
                    case TimeSpanOptions.LastDay:
                        sSql = "select count(*) from JT_Announce Where AddTime Like '"
                            + DateTime.Now.AddDays(-1).ToShortDateString() + "%'";
                        break;
                    // Any other option, including All, counts every row with no filter.
                    default:
                        sSql = "select count(*) from JT_Announce";
                        break;
                }
                // Each count adds one to the current member's Queries counter, which JcCmsHeader
                // resets to zero when a page starts.
                JcMemberRecord.GetLoginInfo().Queries++;
                return DataBase.JcDbFactory.ExecuteScalar(sSql);
            }
            catch (Exception e)
            {

                // Any failure, including one from building the query or updating the counter,
                // becomes a plain Exception. Its message is prefixed with this method's name, and
                // only the inner message is carried over.
                throw new Exception("[JcAnnounceRSet -> GetAnnounceCount]:" + e.Message);
            }
        }
        /// <summary>
        /// 获取本月新增公告数量
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentMonthCount()
        {
            return GetAnnounceCount(TimeSpanOptions.CurrentMonth).ToString();
        }
        /// <summary>
        /// 获取上月新增公告数量
        /// </summary>
        /// <returns></returns>
        public static string GetLastMonthCount()
        {
            return GetAnnounceCount(TimeSpanOptions.LastMonth).ToString();
        }
        /// <summary>
        /// 获取昨天新增公告数量
        /// </summary>
        /// <returns></returns>
        public static string GetLastDayCount()
        {
            return GetAnnounceCount(TimeSpanOptions.LastDay).ToString();
        }
        /// <summary>
        /// 获取今天新增公告数量
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDayCount()
        {
            return GetAnnounceCount(TimeSpanOptions.CurrentDay).ToString();
        }
        /// <summary>
        /// 获取全部公告数量
        /// </summary>
        /// <returns></returns>
        public static string GetAllCount()
        {
            return GetAnnounceCount(TimeSpanOptions.All).ToString();
        }
        #endregion

	}
}
