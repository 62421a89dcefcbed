/*
 * Record set bound to the JT_ExamPaper table; its constructor only sets the table name.
 */
using System.Data.OleDb;

using Just;
using Just.Web;
using Just.DataBase;

using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.Exam
{
	/// <summary>
	/// 试卷记录集
	/// </summary>
	public class JcExamPaperRSet : JcRSet
	{
		public JcExamPaperRSet()
		{
			JTableName = "JT_ExamPaper";
        }
	}
}
