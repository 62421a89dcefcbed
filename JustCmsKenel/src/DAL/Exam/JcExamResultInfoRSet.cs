/*
 * Record set of exam answer results, loaded for one member with an optional answered-state filter.
 */
using System;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Exam
{
    /// <summary>
    /// 用途:获取答题信息结果信息资料集
    /// </summary>
    public class JcExamResultInfoRSet : JcRSet
    {
        public JcExamResultInfoRSet()
            : base()
        {
            this.JTableName = "JT_ExamResultInfo";
        }

        /// <summary>
        /// 获取指定会员的答题结果资料集
        /// </summary>
        /// <param name="sMemberID">会员ID</param>
        /// <param name="iChecked">未答及已答状态</param>
        public void LoadByMemberID(string sMemberID, int iChecked)
        {
            // A null ID becomes empty, and single quotes are doubled so the value stays inside the
            // SQL literal.
            string sSafeMemberID = (sMemberID ?? "").Replace("'", "''");
            // -1 drops the isChecked filter; e.g. ("O'Neil", 1) yields " (MemberID='O''Neil') and
            // isChecked=1".
            if (iChecked == -1)
            {
                this.SqlWhere = " MemberID='" + sSafeMemberID + "'";
            }
            else
            {
                this.SqlWhere = " (MemberID='" + sSafeMemberID + "') and isChecked=" + iChecked;
            }
            this.Load();
        }

    }
}
