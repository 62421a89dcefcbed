using Just.DataBase;

namespace Just.CmsKenel.DAL.Exam
{
	/// <summary>
	/// JcExamResultRecord 记录类定义。
	/// </summary>
	public class JcExamResultRecord : JcRecord
	{
        /// <summary>
        /// 构造函数
        /// </summary>
		public JcExamResultRecord(int iID)
		{
            this.JTableName = "JT_ExamResult";
            // The key value picks the single row this record loads and saves.
            this.JKeyValue = iID;
        }
    }
}
