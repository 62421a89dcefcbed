using Just.DataBase;

namespace Just.CmsKenel.DAL.Exam
{
	/// <summary>
	/// 试题记录集类
	/// </summary>
	public class JcExamQuestionRSet : JcRSet
	{
		/// <summary>
		/// 初始化试题记录集类实例
		/// </summary>
		public JcExamQuestionRSet()
		{
			// Binds this record set to the JT_ExamQuestion table.
			JTableName = "JT_ExamQuestion";
		}

	}


}
