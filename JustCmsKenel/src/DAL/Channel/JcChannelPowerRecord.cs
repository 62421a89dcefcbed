/*
 * Stores a member group's permissions for one channel in JT_ChannelPower. The constructor binds a
 * record to that table by channel ID. The static AddNewPowerInfo writes a whole permission row: it
 * counts the rows for the group and channel pair, then updates the row if one exists or inserts
 * one otherwise. Text fields pass through SqlText before they are placed inside quoted SQL
 * literals.
 */
using System;

using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.DAL.Channel
{
    /// <summary>
    /// 频道权限类别
    /// <para>当然操作，包括查看，添加，删除，设置状态，评论审核，频道管理</para>
    /// </summary>
    public class JcChannelPowerRecord:JcRecord
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iID">频道ID</param>
        public JcChannelPowerRecord(int iID)
        {
            // Binds this record to the given channel ID in JT_ChannelPower.
            JKeyValue = iID;
            JTableName = "JT_ChannelPower";
        }
        /// <summary>
        /// 添加或修改某频道整个权限记录
        /// </summary>
        /// <param name="powerInfo">权限信息</param>
        public static void AddNewPowerInfo(JcChannelPowerInfo powerInfo)
        {
            string sSQL;
            // Counts rows for this exact group and channel pair; any count above zero means the
            // pair already has a row, so the branch below updates it instead of inserting a
            // duplicate.
            int iRecordCount= JcDbFactory.ExecuteScalar(
                string.Format("select count(*) from JT_ChannelPower Where MemberGroupID={0} and ChannelID={1}",
                powerInfo.MemberGroupID, powerInfo.ChannelID));
            if (iRecordCount>0)
            {
                // Placeholders 0 and 1 are the group and channel IDs in the Where clause, while 2
                // to 5, 7 and 8 are quoted text fields; 6 and 9 are the two power values,
                // converted to integers and written unquoted.
                sSQL = "Update JT_ChannelPower Set " +
                        "AdminClassView='{2}',AdminClassAdd='{3}',AdminClassManage='{4}',AdminClassAudit='{5}',ChannelAdminPower={6}," +
                        "MemberClassView='{7}',MemberClassAdd='{8}',ChannelMemberPower={9} Where MemberGroupID={0} and ChannelID={1}";
                JcDbFactory.ExecuteNonQuery(string.Format(sSQL, 
                    powerInfo.MemberGroupID, powerInfo.ChannelID,
                    SqlText(powerInfo.AdminClassView), SqlText(powerInfo.AdminClassAdd), SqlText(powerInfo.AdminClassManage), SqlText(powerInfo.AdminClassAudit), Convert.ToInt32(powerInfo.ChannelAdminPower),
                    SqlText(powerInfo.MemberClassView), SqlText(powerInfo.MemberClassAdd), Convert.ToInt32(powerInfo.ChannelMemberPower)));
            }
            else
            {
                // The insert takes its arguments in the same order as the update, so placeholder 0
                // is MemberGroupID and 9 is ChannelMemberPower in both statements.
                sSQL = "Insert Into JT_ChannelPower (MemberGroupID,ChannelID,AdminClassView,AdminClassAdd,AdminClassManage,AdminClassAudit,ChannelAdminPower,MemberClassView,MemberClassAdd,ChannelMemberPower) " +
                        "Values ({0},{1},'{2}','{3}','{4}','{5}',{6},'{7}','{8}',{9})";
                JcDbFactory.ExecuteNonQuery(string.Format(sSQL,
                    powerInfo.MemberGroupID, powerInfo.ChannelID,
                    SqlText(powerInfo.AdminClassView), SqlText(powerInfo.AdminClassAdd), SqlText(powerInfo.AdminClassManage), SqlText(powerInfo.AdminClassAudit), Convert.ToInt32(powerInfo.ChannelAdminPower),
                    SqlText(powerInfo.MemberClassView), SqlText(powerInfo.MemberClassAdd), Convert.ToInt32(powerInfo.ChannelMemberPower)));
            }
        }
        /// <summary>
        /// Turns any value into text and doubles each single quote so the value stays inside a
        /// quoted SQL literal, e.g. it's becomes it''s; a null value yields an empty string through
        /// Convert.ToString.
        /// </summary>
        static string SqlText(object oValue)
        {
            return Convert.ToString(oValue).Replace("'", "''");
        }
    }
}
