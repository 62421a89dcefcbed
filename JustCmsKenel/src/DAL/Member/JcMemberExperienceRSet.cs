using System;
using Just.DataBase;
using Just.Web;

namespace Just.CmsKenel.DAL.Member
{
	/// <summary>
	/// JcMemberExperienceRSet 结果集类定义。
	/// </summary>
	public class JcMemberExperienceRSet : JcRSet
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public JcMemberExperienceRSet()
		{
			this.JTableName = "JT_MemberExperience";
		}
		
        /// <summary>
        /// 根据会员ID加载结果集
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
		public void LoadByMemberID(string sMemberID)
		{
            // Single quotes are doubled so that a quote in the ID stays inside the SQL string
            // literal. No sort order is given.
            base.LoadWith("MemberID='" + sMemberID.Replace("'", "''") + "'", "");
		}
	}
}
