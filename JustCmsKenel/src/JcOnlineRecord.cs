/*
 * Keeps the JT_Online table of current visitors in step with the in-memory online counters.
 * UpdateOnline does nothing unless the login info's refresh span check passes. It then looks for a
 * row for the current member, or for a guest from the same IP, and either inserts a new row and
 * bumps the matching counter or refreshes the existing row. On the guest path only, it compares
 * the combined count with the stored peak and writes a new peak to Config/CmsSetting.config.
 * ReCountOnline rebuilds both counters from the table by MemberGroup.
 */
using System;

using Just.DataBase;
using Just.CmsKenel.DAL.Member;
using Just.Utility;
using Just.Web;
using System.Data;
using System.Xml;
using System.Web;

namespace Just.CmsKenel
{
    /// <summary>
    /// 在线情况数据记录集
    /// 在一段时间内，当同一用户再次访问网站不会重复记录
    /// 而是更新最后一次活动的时间，如果超过量刷新时间间隔 则任务为新的用户来访
    /// </summary>
    public class JcOnlineRecord : JcRecord
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcOnlineRecord()
        {
            JTableName = "JT_Online";
        }

        /// <summary>
        /// 初始化在线数据记录集,记录集自动填充
        /// </summary>
        /// <param name="ID"></param>
        public JcOnlineRecord(int ID)
        {
            JTableName = "JT_Online";
            JKeyValue = ID;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles single quotes so values can sit inside quoted SQL literals; null becomes an
            // empty string through Convert.ToString.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 更新在线状态和统计信息
        /// </summary>
        public static void UpdateOnline()
        {
            JcDbFactory myConn = null;
            try
            {
                // The connection is created before the refresh check, so it is opened and released
                // on every call, even when nothing is written.
                myConn = new JcDbFactory();

                if (JcMemberRecord.GetLoginInfo().CheckRefreshSpan())
                {
                    if (JcMemberRecord.IsLogin())
                    {
                        JcMemberLoginInfo useInfo = JcMemberRecord.GetLoginInfo();

                        JcOnlineRecord onlineInfo;

                        // A member also matches a guest row from the same IP, so a visitor who
                        // logs in takes over that row instead of adding a second one; the update
                        // below then overwrites its MemberID and group.
                        DataTable myData = myConn.GetTable("Select top 1 ID from JT_Online Where (MemberID='" + SqlText(useInfo.MemberID) + "') or (MemberID='游客' and IP='" + SqlText(JcWeb.GetIP()) + "')");
                        if (myData == null || myData.Rows.Count == 0)
                        {
                            //如果在线记录中没有当前用户记录 则新增记录
                            onlineInfo = new JcOnlineRecord();
                            onlineInfo.FillTable();

                            onlineInfo["MemberID"] = useInfo.MemberID;
                            onlineInfo["MemberGroup"] = useInfo.MemberGroup;
                            onlineInfo["IP"] = JcWeb.GetIP();
                            onlineInfo["CurrArea"] = JcWeb.GetCurrentArea();
                            onlineInfo["activeTime"] = DateTime.Now;
                            onlineInfo["Agent"] = JcWeb.GetAgent();
                            onlineInfo.Insert();

                            // The counters are only raised here and below; ReCountOnline is the
                            // only code in this file that resets them from the table.
                            JcGlobalMessage.GetMessage().OnlineMemberSum = JcGlobalMessage.GetMessage().OnlineMemberSum + 1;//在线会员数+1
                        }
                        else
                        {
                            //否则修改记录
                            onlineInfo = new JcOnlineRecord(Convert.ToInt32(myData.Rows[0]["ID"]));
                            onlineInfo.FillTable();
                            onlineInfo["MemberID"] = useInfo.MemberID;
                            onlineInfo["MemberGroup"] = useInfo.MemberGroup;
                            onlineInfo["IP"] = JcWeb.GetIP();
                            onlineInfo["CurrArea"] = JcWeb.GetCurrentArea();
                            onlineInfo["activeTime"] = DateTime.Now;
                            onlineInfo["Agent"] = JcWeb.GetAgent();
                            // Taking over a guest row leaves OnlineGuestSum and OnlineMemberSum
                            // unchanged until ReCountOnline runs.
                            onlineInfo.Update();
                        }
                    }
                    else
                    {
                        DataTable myData = myConn.GetTable("Select top 1 ID from JT_Online Where IP='" + SqlText(JcWeb.GetIP()) + "' and MemberID='游客'");
                        if (myData == null || myData.Rows.Count == 0)
                        {
                            //如果在线记录中没有当前用户记录 则新增记录
                            JcOnlineRecord onlineInfo = new JcOnlineRecord();
                            onlineInfo.FillTable();
                            onlineInfo["MemberID"] = "游客";//记录为匿名用户
                            // Group 0 marks a guest, which is how ReCountOnline separates guests
                            // (0) from members (above 0).
                            onlineInfo["MemberGroup"] = 0;
                            onlineInfo["IP"] = JcWeb.GetIP();
                            onlineInfo["CurrArea"] = JcWeb.GetCurrentArea();
                            onlineInfo["activeTime"] = DateTime.Now;
                            onlineInfo["Agent"] = JcWeb.GetAgent();
                            onlineInfo.Insert();

                            JcGlobalMessage.GetMessage().OnlineGuestSum = JcGlobalMessage.GetMessage().OnlineGuestSum + 1;//访客数+1
                        }
                        else
                        {
                            //如果在线记录中有当前用户记录 则修改记录

                            JcOnlineRecord onlineInfo = new JcOnlineRecord(Convert.ToInt32(myData.Rows[0]["ID"]));
                            onlineInfo.FillTable();
                            // For a returning guest only the area and activity time change; the IP
                            // already matches and the agent keeps its stored value.
                            onlineInfo["CurrArea"] = JcWeb.GetCurrentArea();
                            onlineInfo["activeTime"] = DateTime.Now;
                            onlineInfo.Update();
                        }

                        // This check sits in the guest branch, so a new peak is detected only
                        // during a guest visit, although the sum includes members.
                        if ((JcGlobalMessage.GetMessage().OnlineGuestSum + JcGlobalMessage.GetMessage().OnlineMemberSum) > JcGlobalMessage.GetMessage().MaxOnlineSum)
                        {
                            //更新同时在线最大值和最大在线时间
                            JcGlobalMessage.GetMessage().MaxOnlineSum = JcGlobalMessage.GetMessage().OnlineGuestSum + JcGlobalMessage.GetMessage().OnlineMemberSum;
                            JcGlobalMessage.GetMessage().MaxOnlineTime = DateTime.Now;

                            XmlDocument myXmlDoc = new XmlDocument();

                            // The whole config file is loaded and saved again; only the first
                            // MaxOnlineSum and MaxOnlineTime elements are changed, and a missing
                            // element gives a null node, so the assignment throws.
                            myXmlDoc.Load(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/CmsSetting.config"));
                            myXmlDoc.GetElementsByTagName("MaxOnlineSum")[0].InnerText = JcGlobalMessage.GetMessage().MaxOnlineSum.ToString();
                            myXmlDoc.GetElementsByTagName("MaxOnlineTime")[0].InnerText = DateTime.Now.ToString();

                            myXmlDoc.Save(HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Config/CmsSetting.config"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Every failure, including a failed config save, reaches the caller as a plain
                // Exception carrying only the inner message.
                throw new Exception("进行在线数据统计时出错：" + ex.Message);
            }
            finally
            {
                if (null != myConn)
                {
                    myConn.DisposeConn();
                    myConn = null;
                }
            }

        }

        /// <summary>
        /// 重新统计会员和访客
        /// </summary>
        public static void ReCountOnline()
        {
            try
            {
                // Count('ID') counts every matching row, because the constant is never null.
                int icount1 = JcDbFactory.ExecuteScalar("Select Count('ID') From JT_Online Where MemberGroup =0");
                int icount2 = JcDbFactory.ExecuteScalar("Select Count('ID') From JT_Online Where MemberGroup >0");

                JcGlobalMessage.GetMessage().OnlineGuestSum = icount1;
                JcGlobalMessage.GetMessage().OnlineMemberSum = icount2;
            }
            catch (Exception ex)
            {
                throw new Exception("重做网站数据统计时出错：" + ex.Message);
            }
        }

    }
}
