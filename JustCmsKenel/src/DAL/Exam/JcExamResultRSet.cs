using Just.DataBase;

namespace Just.CmsKenel.DAL.Exam
{
	/// <summary>
	/// JcExamResultRSet 结果集类定义。
	/// </summary>
	public class JcExamResultRSet : JcRSet
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public JcExamResultRSet()
		{
            // Every load through this result set reads the table named here.
            this.JTableName = "JT_ExamResultInfo";
         }
	}
}
