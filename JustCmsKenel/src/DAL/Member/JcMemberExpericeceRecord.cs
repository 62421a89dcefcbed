/*
 * Binds a JcRecord to one JT_MemberExperience row with the given ID.
 */
using Just.DataBase;


namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberExpericeceRecord : JcRecord
    {
        public JcMemberExpericeceRecord(int iID)
        {
            JTableName = "JT_MemberExperience";
            JKeyValue = iID;
        }
    }
}
