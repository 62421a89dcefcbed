/*
 * Handles member logins and permission checks for a web CMS, using the JT_Member table and the web
 * session. The constructors resolve a member row's key by ID, by member ID, or by member ID plus a
 * password. The login methods use that key to load the row, store a JcMemberLoginInfo under the
 * "MemberLoginInfo" session key, and update login counters. GetLoginInfo is the single reader of
 * that session entry, so every power check goes through it and may trigger a cookie-based admin
 * login. The cookie logins reuse the normal logins by setting the session verify code to
 * "LoginByCookies" and restoring it afterwards.
 */
using System;
using System.Data;
using Just.Web;
using Just.Utility;
using Just.DataBase;
using Just.CmsKenel.Setting;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL;
using Ajax;

namespace Just.CmsKenel.DAL.Member
{
    /// <summary>
    /// JcMemberRecord 的摘要说明
    /// </summary>
    public class JcMemberRecord:JcRecord
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcMemberRecord(int keyValue)
        {
            // Only records the key and table here; no database access happens until the base class
            // is asked to load the row.
            this.JKeyValue=keyValue;
            this.JTableName="JT_Member";
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcMemberRecord(string memberID)
        {
            this.JTableName="JT_Member";
            // Doubles single quotes so the member ID can sit inside the quoted SQL literal below.
            memberID=memberID.Replace("'","''");
            using(JcDbFactory dbFactory=new JcDbFactory())
            {
                DataTable dt=dbFactory.GetTable("Select Top 1 ID from JT_Member Where memberID='"+memberID+"'");
                if(dt!=null&&dt.Rows.Count>0)
                {
                    this.JKeyValue=Convert.ToInt32(dt.Rows[0][0]);
                }
                else
                {
                    // A key of 0 marks "no such member", which callers such as CheckMemberID test
                    // for.
                    this.JKeyValue=0;
                }
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcMemberRecord(string memberID,string sPass,bool isAdmin)
        {
            this.JTableName="JT_Member";
            memberID=memberID.Replace("'","''");
            // A null password stays null and concatenates as an empty string in the query.
            if(sPass!=null)
                sPass=sPass.Replace("'","''");
            string sSql="";
            // isAdmin picks the column to match: adminPass for back-office logins, memberPass for
            // front-end logins.
            if(isAdmin)
                sSql="Select Top 1 ID from JT_Member Where memberID='"+memberID+"' and adminPass='"+sPass+"'";
            else
                sSql="Select Top 1 ID from JT_Member Where memberID='"+memberID+"' and memberPass='"+sPass+"'";
            using(JcDbFactory dbFactory=new JcDbFactory())
            {
                DataTable dt=dbFactory.GetTable(sSql);
                if(dt!=null&&dt.Rows.Count>0)
                {
                    this.JKeyValue=Convert.ToInt32(dt.Rows[0][0]);
                }
                else
                {
                    // No matching ID/password pair leaves the key at 0, so the later FillTable
                    // finds no row and EOF is true.
                    this.JKeyValue=0;
                }
            }

        }
        /// <summary>
        /// 用户管理员模式登录
        /// </summary>
        public static bool AdminLogin(string memberID,string adminPass,string checkCode,out string sErrMsg)
        {
            // The code must equal the verify text stored in session; a missing session value fails
            // at once, and checkCode must not be null when a value is stored.
            if(JcWeb.GetSession("VerifyImageText")==null||!checkCode.Equals(JcWeb.GetSession("VerifyImageText").ToString()))
            {
                sErrMsg="验证码填写不正确！";
                return false;
            }
            
            // Clears the stored code after a normal check so the same code cannot pass twice; the
            // cookie path keeps it because its caller restores the previous value itself.
            if(checkCode!="LoginByCookies") JcWeb.SetSession("VerifyImageText",null);
            JcMemberRecord jMember=new JcMemberRecord(memberID,adminPass,true);
            jMember.FillTable();
            if(!jMember.EOF)
            {
                // The MemberGroup column of the loaded row selects the group whose admin settings
                // decide whether this login may proceed.
                JcMemberGroupRecord jMemberGroup=JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(jMember["MemberGroup"]));
                //判断是否管理员组
                if(jMemberGroup.IsAdminGroup&&(!jMemberGroup.IsHaveMaster||(jMemberGroup.IsHaveMaster&&JcString.Instr(jMemberGroup.GroupMaster,memberID))))
                {
                    // The session entry must be stored before the next line, which reads it back
                    // through GetLoginInfo to set the admin flag on that same session object.
                    JcWeb.SetSession("MemberLoginInfo",new JcMemberLoginInfo(jMember));
                    JcMemberRecord.GetLoginInfo().IsAdminLogin=true;
                    // Increments the stored login count, e.g. 4 becomes 5, before Update writes
                    // the changed columns back.
                    jMember["LoginTimes"]=Convert.ToInt32(jMember["LoginTimes"])+1;
                    jMember["LastLoginIP"]=JcWeb.GetIP();
                    jMember["LastLoginTime"]=DateTime.Now;
                    jMember["isOnline"]=1;
                    jMember.Update();
                    // These cookies are what AdminLoginByCookies reads on a later request when the
                    // session has no login info.
                    JcWeb.SetCookies("MemberID",memberID);
                    JcWeb.SetCookies("AdminPass",adminPass);
                    // Run after isOnline is saved, so the online recount sees this member as
                    // online.
                    JcOnlineRecord.ReCountOnline();
                    sErrMsg="恭喜您已经登录成功。";
                    return true;

                }
                else
                {
                    // A correct password in a group that is not an admin group, or not listed as
                    // its master, still fails, and no session entry is written.
                    sErrMsg="您不是管理员组!";
                    return false;
                }
            }
            else
            {
                sErrMsg="您的帐号密码有误";
                return false;
            }


        }
        /// <summary>
        /// 用户会员模式登录
        /// </summary>
        public static bool MemberLogin(string memberID,string memberPass,string checkCode,double cookieSave,out string sErrMsg)
        {
            if(JcWeb.GetSession("VerifyImageText")==null||!checkCode.Equals(JcWeb.GetSession("VerifyImageText").ToString()))
            {
                sErrMsg="验证码填写不正确！";
                return false;
            }
            if(checkCode!="LoginByCookies") JcWeb.SetSession("VerifyImageText",null);
            // Same flow as AdminLogin but matches memberPass and never sets IsAdminLogin.
            JcMemberRecord jMember=new JcMemberRecord(memberID,memberPass,false);
            jMember.FillTable();
            if(!jMember.EOF)
            {
                JcWeb.SetSession("MemberLoginInfo",new JcMemberLoginInfo(jMember));
                jMember["LoginTimes"]=Convert.ToInt32(jMember["LoginTimes"])+1;
                jMember["LastLoginIP"]=JcWeb.GetIP();
                jMember["LastLoginTime"]=DateTime.Now;
                jMember["isOnline"]=1;
                jMember.Update();
                // cookieSave is a number of hours; 24 makes the cookies expire one day from now,
                // and 0 writes no cookies at all.
                if(cookieSave!=0)
                {
                    DateTime jTime=DateTime.Now;
                    jTime=jTime.AddHours(cookieSave);
                    JcWeb.SetCookies("MemberID",memberID,jTime);
                    JcWeb.SetCookies("MemberPass",memberPass,jTime);
                }
                JcOnlineRecord.ReCountOnline();
                sErrMsg="恭喜您已经登录成功。";
                return true;
            }
            else
            {
                sErrMsg="您的帐号密码有误";
                return false;
            }

        }
        /// <summary>
        /// 退出登录
        /// </summary>
        public static bool LoginOut()
        {
            // Appending "" turns a null MemberID into an empty string before the quotes are
            // doubled.
            string sMemberID=(JcMemberRecord.GetLoginInfo().MemberID+"").Replace("'","''");
            // Moves this member's online rows back to the guest label.
            JcDbFactory.ExecuteNonQuery("Update JT_Online Set MemberID='游客' Where MemberID='"+sMemberID+"'");
            // The record is keyed by the ID held in the current login info.
            JcMemberRecord jMember=new JcMemberRecord(JcMemberRecord.GetLoginInfo().ID);
            jMember.FillTable();
            jMember["isOnline"]=0;
            jMember.Update();
            // Clearing the session entry means the next GetLoginInfo call will try the cookies
            // again, so the cookies are expired here too.
            JcWeb.SetSession("MemberLoginInfo",null);
            JcWeb.SetCookies("MemberID",null,DateTime.Now);
            JcWeb.SetCookies("MemberPass",null,DateTime.Now);
            JcWeb.SetCookies("AdminPass",null,DateTime.Now);
            return true;
        }
        /// <summary>
        /// 管理员通过Cookie自动登录
        /// </summary>
        public static bool AdminLoginByCookies()
        {
            bool isSuccess=false;
            string sErrMsg="";
            // Both cookies must be non-empty, otherwise no login is tried and false is returned.
            if(JcWeb.GetCookies("MemberID").Length>0 && JcWeb.GetCookies("AdminPass").Length>0)
            {
                // Saves the current verify code and sets the sentinel that AdminLogin accepts as a
                // match for checkCode; the saved code is put back afterwards so a pending form
                // code is not lost.
                object oCode=JcWeb.GetSession("VerifyImageText");
                JcWeb.SetSession("VerifyImageText","LoginByCookies");
                isSuccess=JcMemberRecord.AdminLogin(JcWeb.GetCookies("MemberID"),JcWeb.GetCookies("AdminPass"),"LoginByCookies",out sErrMsg);
                JcWeb.SetSession("VerifyImageText",oCode);
            }
            return isSuccess;
        }
        /// <summary>
        /// 用户通过Cookie自动登录
        /// </summary>
        public static string MemberLoginByCookies()
        {
            string sErrMsg="";
            // Only tried while the current login info has MemberGroup 0, i.e. no one is logged in.
            if(JcWeb.GetCookies("MemberID").Length>0 && JcWeb.GetCookies("MemberPass").Length>0
                && JcMemberRecord.GetLoginInfo().MemberGroup==0)
            {
                object oCode=JcWeb.GetSession("VerifyImageText");
                JcWeb.SetSession("VerifyImageText","LoginByCookies");
                // Passing 0 hours keeps MemberLogin from rewriting the cookies it just read.
                JcMemberRecord.MemberLogin(JcWeb.GetCookies("MemberID"),JcWeb.GetCookies("MemberPass"),"LoginByCookies",0,out sErrMsg);
                JcWeb.SetSession("VerifyImageText",oCode);
            }
            // Returns the login message, or an empty string when no attempt was made.
            return sErrMsg;
        }

        /// <summary>
        /// 检测用户是否登录
        /// </summary>
        public static bool IsLogin()
        {
            // A MemberGroup above 0 is what marks a logged-in user throughout this class.
            if(JcMemberRecord.GetLoginInfo().MemberGroup>0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 获取用户当前登录状态及基础信息
        /// </summary>
        public static JcMemberLoginInfo GetLoginInfo()
        {
            if(JcWeb.GetSession("MemberLoginInfo")!=null)
                return (JcMemberLoginInfo)JcWeb.GetSession("MemberLoginInfo");
            else
            {
                // Without session info an admin cookie login is tried first; on success it has
                // already stored the info in session.
                if(JcMemberRecord.AdminLoginByCookies())
                    return (JcMemberLoginInfo)JcWeb.GetSession("MemberLoginInfo");
                else
                {
                    // Stores a guest info with group 0 so later calls in the same session return
                    // it directly instead of trying the cookies again.
                    JcMemberLoginInfo jLogin=new JcMemberLoginInfo(0);
                    JcWeb.SetSession("MemberLoginInfo",jLogin);
                    return jLogin;
                }
            }
        }

        /// <summary>
        /// 检查前台权限
        /// </summary>
        public static JcMemberLoginInfo.LoginStatus CheckMemberPower(string sPower)
        {
            JcMemberLoginInfo.LoginStatus jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
            JcMemberLoginInfo jLogin= JcMemberRecord.GetLoginInfo();
            if(jLogin.MemberGroup>0)
            {
                // An empty power name grants Success to any logged-in member.
                if(sPower.Length==0)
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.Success;
                }
                // Otherwise the group's MemberPower list is matched against the power name with
                // JcString.Instr.
                if(JcString.Instr(JcMemberGroupRecord.GetGroupInfo(jLogin.MemberGroup).MemberPower,sPower))
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.Success;
                }
            }
            else
            {
                // Timeout means not logged in, as opposed to NoPower for a logged-in member
                // without the right.
                jStatus=JcMemberLoginInfo.LoginStatus.Timeout;
            }
            return jStatus;
        }
        /// <summary>
        /// 检查前台权限列表,可选择是否需要全部拥有
        /// </summary>
        /// <param name="sPowers">检查权限列表,以,隔开</param>
        /// <param name="isAllPass">是否需要全部拥有</param>
        public static JcMemberLoginInfo.LoginStatus CheckMemberPower(string sPowers,bool isAllPass)
        {
            // Checks each comma-separated name through the single-power overload and counts the
            // successes.
            string[] arrPower=sPowers.Split(',');
            int iHasPowerCount=0;
            JcMemberLoginInfo.LoginStatus jStatus=JcMemberLoginInfo.LoginStatus.Success;
            for(int i=0;i<arrPower.Length;i++)
            {
                switch(JcMemberRecord.CheckMemberPower(arrPower[i]))
                {
                    case JcMemberLoginInfo.LoginStatus.Success:
                        iHasPowerCount=iHasPowerCount+1;
                        break;
                    case JcMemberLoginInfo.LoginStatus.Timeout:
                        jStatus=JcMemberLoginInfo.LoginStatus.Timeout;
                        break;
                }
            }
            // These checks run after the loop and override its status. For "a,b" with only "a"
            // granted, the count is 1: isAllPass true gives NoPower, false gives Success.
            if(isAllPass)
            {
                if(iHasPowerCount<arrPower.Length)
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
                }
            }
            else
            {
                // When no name passes, the result is NoPower even if the loop recorded Timeout.
                if(iHasPowerCount==0)
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
                }
            }
            return jStatus;
        }

        /// <summary>
        /// 检查后台权限
        /// </summary>
        public static JcMemberLoginInfo.LoginStatus CheckAdminPower(string sPower)
        {
            JcMemberLoginInfo.LoginStatus jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
            JcMemberLoginInfo jLogin= JcMemberRecord.GetLoginInfo();
            if(jLogin.MemberGroup>0)
            {
                // Admin powers need both a login and the IsAdminLogin flag that only AdminLogin
                // sets; a front-end login gets NoAdminStatus.
                if(jLogin.IsAdminLogin)
                {
                    if(sPower.Length==0)
                    {
                        jStatus=JcMemberLoginInfo.LoginStatus.Success;
                    }
                    // Matches against the group's AdminPower list, not MemberPower.
                    if(JcString.Instr(JcMemberGroupRecord.GetGroupInfo(jLogin.MemberGroup).AdminPower,sPower))
                    {
                        jStatus=JcMemberLoginInfo.LoginStatus.Success;
                    }
                }
                else
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.NoAdminStatus;
                }
            }
            else
            {
                jStatus=JcMemberLoginInfo.LoginStatus.Timeout;
            }
            
            return jStatus;
        }
        /// <summary>
        /// 检查后台权限列表,可选择是否需要全部拥有
        /// </summary>
        /// <param name="sPowers">检查权限列表,以,隔开</param>
        /// <param name="isAllPass">是否需要全部拥有</param>
        public static JcMemberLoginInfo.LoginStatus CheckAdminPower(string sPowers,bool isAllPass)
        {
            // Same counting as the member version, and the loop also carries NoAdminStatus
            // through.
            string[] arrPower=sPowers.Split(',');
            int iHasPowerCount=0;
            JcMemberLoginInfo.LoginStatus jStatus=JcMemberLoginInfo.LoginStatus.Success;
            for(int i=0;i<arrPower.Length;i++)
            {
                switch(JcMemberRecord.CheckAdminPower(arrPower[i]))
                {
                    case JcMemberLoginInfo.LoginStatus.Success:
                        iHasPowerCount=iHasPowerCount+1;
                        break;
                    case JcMemberLoginInfo.LoginStatus.Timeout:
                        jStatus=JcMemberLoginInfo.LoginStatus.Timeout;
                        break;
                    case JcMemberLoginInfo.LoginStatus.NoAdminStatus:
                        jStatus=JcMemberLoginInfo.LoginStatus.NoAdminStatus;
                        break;
                }
            }
            // As in the member version, these count checks replace any status set during the loop.
            if(isAllPass)
            {
                if(iHasPowerCount<arrPower.Length)
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
                }
            }
            else
            {
                if(iHasPowerCount==0)
                {
                    jStatus=JcMemberLoginInfo.LoginStatus.NoPower;
                }
            }
            return jStatus;
        }
        /// <summary>
        /// 检查频道权限
        /// </summary>
        public static JcMemberLoginInfo.LoginStatus CheckAdminChannelPower(int iChannelID)
        {
            if(IsLogin())
            {
                if(JcMemberRecord.GetLoginInfo().IsAdminLogin)
                {
                    // The channel power comes from the logged-in group's info for the given
                    // channel ID.
                    JcChannelPowerInfo jPowerInfo=JcMemberRecord.GetLoginInfo().MemberGroupInfo.GetPowerInfo(iChannelID);
                    if(jPowerInfo!=null)
                    {
                        // A missing power entry and a NoPower option both deny; any other option
                        // grants Success.
                        if(jPowerInfo.ChannelAdminPower!=JcChannelPowerInfo.ChannelAdminPowerOption.NoPower)
                        {
                            return JcMemberLoginInfo.LoginStatus.Success;
                        }
                        else
                        {
                            return JcMemberLoginInfo.LoginStatus.NoPower;
                        }
                    }
                    else
                    {
                        return JcMemberLoginInfo.LoginStatus.NoPower;
                    }
                }
                else
                {
                    return JcMemberLoginInfo.LoginStatus.NoAdminStatus;
                }
            }
            else
            {
                return JcMemberLoginInfo.LoginStatus.Timeout;
            }
        }
        /// <summary>
        /// 检查用户名是否存在
        /// </summary>
        [Ajax.AjaxMethodAttribute()]
        public static bool CheckMemberID(string sMemberID)
        {
            // Looks the ID up through the member-ID constructor, which leaves the key at 0 when no
            // row matches.
            JcMemberRecord jMember=new JcMemberRecord(sMemberID);
            // Returns true when the name is free to use, and false when it is already taken.
            if(jMember.KeyValue>0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 会员锁定
        /// </summary>
        [Ajax.AjaxMethodAttribute(HttpSessionStateRequirement.Read)]
        public static void LockMember(int iID,int iFlag)
        {
            // Does nothing unless the current user has the "会员管理" admin power; no status is
            // reported to the caller.
            if(JcMemberRecord.CheckAdminPower("会员管理")!=JcMemberLoginInfo.LoginStatus.Success) return;
            // iFlag is written as given into isLocked for the row with this ID.
            JcDbFactory.ExecuteNonQuery("update JT_Member Set isLocked="+iFlag.ToString()+" where id="+iID.ToString());
        }

        

    }
}
