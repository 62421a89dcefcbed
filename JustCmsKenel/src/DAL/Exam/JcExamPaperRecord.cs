/*
 * Binds a record object to one row of the JT_ExamPaper table, chosen by the key passed in.
 */
namespace Just.CmsKenel.DAL.Exam
{
    public class JcExamPaperRecord:Just.DataBase.JcRecord
	{
		/// <summary>
		/// 创建一个试卷记录
		/// </summary>
		/// <param name="iID"></param>
		public JcExamPaperRecord(int iID)
		{
			this.JTableName="JT_ExamPaper";
			this.JKeyValue=iID;
		}
	}
}
