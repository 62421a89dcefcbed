using System;
using Just.DataBase;
using System.Text.RegularExpressions;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.Comment
{
    public class JcCommentRSet : JcRSet
    {
        public JcCommentRSet()
        {
            JTableName = "JT_Comment";
        }

        /// <summary>
        /// 载入一个模块指定条目的评论
        /// </summary>
        /// <param name="iModuleID">模块ID</param>
        /// <param name="iRecordID">记录ID</param>
        public void LoadComment(int iModuleID, int iRecordID)
        {
            string sWhereStr = "1=1";
            // A negative module id (0 is the article module) or a record id below 1 drops that filter.
            if (iModuleID > -1)
            {
                sWhereStr += " and ModuleID=" + iModuleID.ToString();
            }
            if (iRecordID > 0)
            {
                sWhereStr += " and RecordID=" + iRecordID.ToString();
            }
            LoadWith(sWhereStr, "AddTime desc, id desc");
        }

        /// <summary>
        /// 载入一个模块指定条目的评论，指定载入记录的条数
        /// </summary>
        public void LoadComment(int iModuleID, int iRecordID, int iRecordNum)
        {
            // Both filters always apply here, whatever the ids (the other overload drops a negative module id and a record id below 1).
            LoadWith(iRecordNum,
                "ModuleID=" + iModuleID.ToString() +
                " and RecordID=" + iRecordID.ToString(),
                "AddTime desc, id desc");
        }

        /// <summary>
        /// 批量删除评论
        /// </summary>
        /// <param name="sIDList"></param>
        /// <returns></returns>
        public static int DeleteComment(string sIDList)
        {
            string sExcuteSql = "";
            int iResult = 0;
            try
            {
                // Only digits and commas are accepted; a list that does not match deletes nothing
                // and returns 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\,]+$"))
                {
                    sExcuteSql = "delete from JT_Comment Where ID in (" + sIDList + ")";
                    iResult = JcDbFactory.ExecuteNonQuery(sExcuteSql);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("批量删除[" + sExcuteSql + "]评论时出错：" + ex.Message);
            }
            return iResult;
        }


        /// <summary>
        /// 获取如果模块下的评论总和
        /// </summary>
        /// <returns></returns>
        public static string GetCommentCount()
        {
            // Only increments the current login's query counter; the count itself covers all
            // modules.
            JcMemberRecord.GetLoginInfo().Queries += 1;
            return JcDbFactory.ExecuteScalar("Select count(*) from JT_Comment").ToString();
        }
    }
}
