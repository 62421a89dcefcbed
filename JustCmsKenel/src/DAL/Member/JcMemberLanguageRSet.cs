/*
 * Record set of member language skills, loaded for one member by ID.
 */
using System;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberLanguageRSet : JcRSet
    {
        public JcMemberLanguageRSet()
            : base()
        {
            this.JTableName = "JT_MemberLanguage";
        }

        /// <summary>
        /// 获取指定会员的语言能力资料集
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
        public void LoadByMemberID(string sMemberID)
        {
            // sMemberID must not be null; single quotes are doubled to keep it inside the SQL
            // literal.
            this.LoadWith("MemberID='" + sMemberID.Replace("'", "''") + "'", "");
        }
    }
}
