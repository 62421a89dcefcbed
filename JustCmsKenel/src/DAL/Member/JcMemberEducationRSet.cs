/*
 * A record set over JT_MemberEducation whose LoadByMemberID selects the rows of one member
 * account.
 */
using System;
using Just.DataBase;


namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberEducationRSet : JcRSet
    {
        public JcMemberEducationRSet()
        {
            JTableName = "JT_MemberEducation";
        }
        public void LoadByMemberID(string sMemberID)
        {
            // Single quotes are doubled so the account stays inside the SQL string literal; a null
            // account throws NullReferenceException.
            LoadWith("MemberID='" + sMemberID.Replace("'", "''") + "'", "");
        }
    }
}
