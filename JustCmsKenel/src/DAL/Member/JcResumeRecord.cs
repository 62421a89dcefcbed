/*
 * Maps rows of JT_MemberResume to a record object, keyed either by a given row id or by looking up
 * the first resume row whose MemberID equals a member id string. The lookup opens its own
 * connection and releases it in finally, whether or not the query succeeds.
 */
using System;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Member
{
    public class JcResumeRecord : JcRecord
    {
        public JcResumeRecord(int iID)
        {
            JTableName = "JT_MemberResume";
            JKeyValue = iID;

        }

        /// <summary>
        /// 根据用户id实例化一个简历表对象
        /// </summary>
        /// <param name="sMemberID">用户id</param>
        public JcResumeRecord(string sMemberID)
        {
            JcDbFactory myConn = null;
            JTableName = "JT_MemberResume";
            JKeyValue = 0;

            try
            {
                myConn = new JcDbFactory();
                // Single quotes are doubled and null becomes an empty string before the id is
                // placed in the SQL literal; when no row matches, JKeyValue stays 0.
                JcDbBase myDbHelp = myConn.GetDbConn("select top 1 id from JT_MemberResume where MemberID='" + (sMemberID ?? "").Replace("'", "''") + "'");
                if (!myDbHelp.EOF)
                {
                    JKeyValue = myDbHelp["id"].ToInt();
                }
            }
            catch (Exception e)
            {
                throw new Exception("根据会员id实例化简历表时出错:" + e.Message);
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

    }
}
