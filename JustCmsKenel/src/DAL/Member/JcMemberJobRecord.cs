/*
 * Manages members' job applications stored in JT_MemberJob, with instances bound to one row id
 * through the JcRecord base. A member can withdraw an application, apply for a job or re-apply to
 * one, and an admin can set an application's checked flag. The apply and check methods are Ajax
 * endpoints that read the login state from session.
 */
using System;
using Just.DataBase;
using Ajax;


namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberJobRecord : JcRecord
    {
        public JcMemberJobRecord(int iID)
        {
            // The base class uses this table name and key value to locate the row.
            JTableName = "JT_MemberJob";
            JKeyValue = iID;
        }



        /// <summary>
        /// 删除应聘职位
        /// </summary>
        /// <param name="sMemberID"></param>
        /// <param name="iMemberJobID"></param>
        public static int DelMemberJob(string sMemberID, int iMemberJobID)
        {
            try
            {
                // Deletes only this member's row with that id, and only while IsChecked is 0. It
                // returns the affected row count, so 0 means no row matched.
                return JcDbFactory.ExecuteNonQuery("delete from JT_MemberJob Where MemberID='" + sMemberID.Replace("'", "''") + "' and IsChecked=0 and ID=" + iMemberJobID);
            }
            catch (Exception ex)
            {
                // Only the original message text is carried over; the caught exception is not
                // attached as an inner exception.
                throw new Exception("删除用户["+sMemberID+"]的id["+iMemberJobID+"]的应聘记录出现异常:"+ex.Message );
            }
        }
        /// <summary>
        /// 增加一个新的应聘者，并判断该职位是否已经有该用户的应聘记录
        /// </summary>
        /// <param name="iJobID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public static int AddNewMemberJob(int iJobID)
        {
            // Result codes: -1 means not logged in as a member (group 0 or less) or an error; 0
            // means the limit was reached; 1 means a new application; 2 means a re-application; 3
            // means the member has no resume.
            int iResult = -1;
            JcDbFactory dbf = null;
            if (JcMemberRecord.GetLoginInfo().MemberGroup > 0)
            {
                if (JcMemberRecord.GetLoginInfo().IsHaveResume)
                {
                    try
                    {
                        dbf = new JcDbFactory();
                        // Counts every application the member has, for any job. For example, with
                        // a limit of 10 and 10 rows, the result is 0 even when re-applying to a
                        // job already in the list.
                        if (dbf.GetCount(string.Format("select count(id) from JT_MemberJob where MemberID='{0}'", JcMemberRecord.GetLoginInfo().MemberID.Replace("'", "''"))) >= JcGlobalMessage.GetMessage().MemberJobLimitNum)
                        {
                            iResult = 0;
                        }
                        else
                        {
                            JcDbBase dbbaseMJob = dbf.GetDbConn(string.Format("select id from JT_MemberJob where MemberID='{0}' and JobID={1}", JcMemberRecord.GetLoginInfo().MemberID.Replace("'", "''"), iJobID.ToString()));
                            // EOF means this member has no row for this job yet.
                            if (dbbaseMJob.EOF)
                            {
                                dbbaseMJob.Execute(string.Format("insert into JT_MemberJob (MemberID, JobID, AddTime, IsChecked, UpdateCount) values ('{0}', {1}, '{2}', {3}, {4})",
                                    JcMemberRecord.GetLoginInfo().MemberID.Replace("'", "''"), iJobID.ToString(), DateTime.Now.ToString(), 0, 1));
                                // The job's applicant total grows only on a first application, so
                                // re-applying does not inflate it.
                                dbbaseMJob.Execute(string.Format("Update JT_Job Set MemberJobSum = MemberJobSum + 1 Where ID={0}", iJobID.ToString()));
                                iResult = 1;
                            }
                            else
                            {
                                // Re-applying refreshes AddTime and bumps UpdateCount, leaving
                                // IsChecked as it was.
                                dbbaseMJob.Execute(string.Format("update JT_MemberJob set AddTime = '{0}', UpdateCount = UpdateCount + 1 where MemberID='{1}' and JobID={2}", DateTime.Now.ToString(), JcMemberRecord.GetLoginInfo().MemberID.Replace("'", "''"), iJobID.ToString()));
                                iResult = 2;
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The connection is released on every path. Exceptions are swallowed, so
                        // iResult keeps whatever value was last assigned.
                        if (dbf != null)
                        {
                            dbf.DisposeConn();
                            dbf = null;
                        }
                    }
                }
                else
                {
                    iResult = 3;
                }
            }
            return iResult;
        }
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public static void CheckMemberJob(int iID, int iFlag)
        {
            // Does nothing unless the admin check for the application-management permission
            // succeeds.
            if (JcMemberRecord.CheckAdminPower("应聘记录管理") != JcMemberLoginInfo.LoginStatus.Success) return;
            // Any nonzero flag stops DelMemberJob from deleting that row.
            JcDbFactory.ExecuteNonQuery("update JT_MemberJob Set isChecked=" + iFlag + " where id=" + iID);
        }
    }
}
