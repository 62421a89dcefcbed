/*
 * Reads the JT_ChannelPower rows of one member group and turns each row into a JcChannelPowerInfo.
 * GetPowerInfoList builds its own record set, loads it with a MemberGroupID filter, walks it with
 * MoveNext and maps every column into a new info object. The result is a list in the order the
 * rows were loaded, and it is empty when the group has no rows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Just.CmsKenel;
using Just.CmsKenel.DAL;
using Just.CmsKenel.DAL.Channel;
using Just.CmsKenel.Model;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Channel
{
    public class JcChannelPowerRSet : JcRSet
    {
        public JcChannelPowerRSet()
        {
            // The base class uses this table name for every load issued by this record set.
            JTableName = "JT_ChannelPower";
        }

        public void LoadByMemberGroupID(int iMemberGroupID)
        {
            // The group id is an int, so the formatted filter holds only digits. An empty second
            // argument means no explicit sort order is given.
            LoadWith(string.Format("MemberGroupID={0}", iMemberGroupID), "");
        }

        /// <summary>
        /// 取得模块权限信息
        /// </summary>
        /// <param name="iMemberGroupID">会员类型ID</param>
        /// <returns>模块权限信息数组</returns>
        public static List<JcChannelPowerInfo> GetPowerInfoList(int iMemberGroupID)
        {
            try
            {
                List<JcChannelPowerInfo> li = new List<JcChannelPowerInfo>();
                JcChannelPowerRSet rsChannelPower = new JcChannelPowerRSet();
                rsChannelPower.LoadByMemberGroupID(iMemberGroupID);
                while (rsChannelPower.MoveNext())
                {
                    JcChannelPowerInfo org = new JcChannelPowerInfo();
                    org.AdminClassAdd = rsChannelPower["AdminClassAdd"].ToString();
                    org.AdminClassAudit = rsChannelPower["AdminClassAudit"].ToString();
                    org.AdminClassManage = rsChannelPower["AdminClassManage"].ToString();
                    org.AdminClassView = rsChannelPower["AdminClassView"].ToString();
                    // Casting an int to an enum in C# accepts any stored value, including values
                    // with no named member, so an unknown power code passes through unchanged.
                    org.ChannelAdminPower = (JcChannelPowerInfo.ChannelAdminPowerOption)rsChannelPower["ChannelAdminPower"].ToInt();
                    org.ChannelID = rsChannelPower["ChannelID"].ToInt();
                    org.ChannelMemberPower = (JcChannelPowerInfo.ChannelMemberPowerOption)rsChannelPower["ChannelMemberPower"].ToInt();
                    org.ChannelPowerID = rsChannelPower["ID"].ToInt();
                    org.MemberClassAdd = rsChannelPower["MemberClassAdd"].ToString();
                    org.MemberClassView = rsChannelPower["MemberClassView"].ToString();
                    org.MemberGroupID = rsChannelPower["MemberGroupID"].ToInt();
                    li.Add(org);
                }
                return li;
            }
            catch (Exception err)
            {
                // Any failure while loading or mapping is rethrown as a plain Exception. It keeps
                // only the original message, prefixed with the class and method name.
                throw new Exception("[JcChannelPowerRSet->GetPowerInfoList]" + err.Message);
            }
        }
    }
}
