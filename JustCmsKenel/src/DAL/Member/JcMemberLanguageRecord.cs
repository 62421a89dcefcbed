/*
 * Binds a JcRecord to one JT_MemberLanguage row with the given ID.
 */
using Just.DataBase;


namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberLanguageRecord : JcRecord
    {
        public JcMemberLanguageRecord(int iID)
        {
            JTableName = "JT_MemberLanguage";
            JKeyValue = iID;
        }
    }
}
