/*
 * Loads every JT_MemberFamily row belonging to one member into a JcRSet by building a MemberID
 * filter.
 */
using System;
using Just.DataBase;
namespace Just.CmsKenel.DAL.Member
{
	/// <summary>
	/// JcMemberFamilyRSet 数据集处理类
	/// </summary>
	public class JcMemberFamilyRSet : JcRSet
	{
		public JcMemberFamilyRSet()
		{
			JTableName = "JT_MemberFamily";
		}
		/// <summary>
		/// 根据会员id加载会员所有的家庭成员的信息
		/// </summary>
		/// <param name="sMemberID">会员id</param>
		public void LoadByMemberID(string sMemberID)
		{
			// Doubling single quotes keeps the ID inside the string literal, e.g. a'b becomes
			// 'a''b'.
			string conditionString = "MemberID='" + sMemberID.Replace("'", "''") + "'";
			LoadWith(conditionString, "");
		}
	}
}
