/*
 * Record for a member's education entries, bound to JT_MemberEducation by the given ID.
 */
using Just.DataBase;

namespace Just.CmsKenel.DAL.Member
{
    /// <summary>
    /// 会员的教育背景
    /// </summary>
    public class JcMemberEducationRecord:JcRecord
    {
        public JcMemberEducationRecord(int iID)
        {
            
            JTableName = "JT_MemberEducation";
            JKeyValue = iID;
        }
    }
}
