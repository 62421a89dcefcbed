/*
 * Stores a comment against any module's record and then increments that record's CommentSum
 * counter.
 */
using System;
using Just.Utility;
using Just.DataBase;
using Just.Web;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.Comment
{
    public class JcCommentRecord : JcRecord
    {
        #region 构造
        public JcCommentRecord(int iID)
        {
            JTableName = "JT_Comment";
            JKeyValue = iID;
        }
        #endregion

        #region 发表评论
        /// <summary>
        /// 发表评论
        /// </summary>
        /// <param name="iModuleID">评论模块ID</param>
        /// <param name="iRecordID">评论记录ID</param>
        /// <param name="sContent">评论内容</param>
        /// <param name="sAdder">匿名时的发表者名称</param>
        /// <param name="isHideName">是否隐藏评论者名字</param>
        public static void PostNewComment(int iModuleID, int iRecordID, string sContent, string sAdder, bool isHideName)
        {
            try
            {
                // Key 0 is passed, the table is filled, and the fields set below are written as a
                // new row by Insert.
                JcCommentRecord rs = new JcCommentRecord(0);
                rs.FillTable();
                rs["ModuleID"] = iModuleID;
                rs["RecordID"] = iRecordID;
                rs["Content"] = JcString.UBB(sContent);
                // A logged-in poster is stored by member ID with IsMemberPost 1; an anonymous
                // poster is stored under the supplied sAdder with 0.
                rs["IsMemberPost"] = JcMemberRecord.IsLogin() ? 1 : 0;
                rs["Adder"] = JcMemberRecord.IsLogin() ? JcMemberRecord.GetLoginInfo().MemberID : sAdder;
                rs["IsHideName"] = isHideName;
                rs["AddTime"] = DateTime.Now;
                rs["PosterIP"] = JcWeb.GetIP();
                rs.Insert();

                // The counter lives in the module's own table, named JT_ plus the module space
                // name, in the row whose ID is iRecordID.
                JcDbFactory.ExecuteNonQuery("Update JT_" + JcModuleHelper.GetModuleSpaceName(iModuleID) + " Set CommentSum = CommentSum + 1 Where ID=" + iRecordID.ToString());
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the module
                // ID, record ID and original message.
                throw new Exception("为模块[" + iModuleID.ToString() + "]记录[" + iRecordID.ToString() + "]添加评论时出现异常:" + ex.Message);
            }
        }
        #endregion
    }
}
