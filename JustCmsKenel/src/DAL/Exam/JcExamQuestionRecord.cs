/*
 * Maps one exam question row of the JT_ExamQuestion table to a JcRecord keyed by the given ID,
 * inheriting loading and saving from JcRecord.
 */
using Just.DataBase;
using Just.CmsKenel.DAL.Exam;
using Just.CmsKenel.TagsParser;


namespace Just.CmsKenel.DAL.Exam
{
    /// <summary>
    /// 题目
    /// </summary>
    public class JcExamQuestionRecord : JcRecord
    {
        public JcExamQuestionRecord(int iID)
        {
            JTableName = "JT_ExamQuestion";
            JKeyValue = iID;
        }
    }
}
