/*
 * A record set over the whole JT_MemberGroup table, with no filter applied by this class.
 */
using Just.DataBase;

namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberGroupRSet : JcRSet
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public JcMemberGroupRSet()
        {
            JTableName = "JT_MemberGroup";
        }
    }
}
