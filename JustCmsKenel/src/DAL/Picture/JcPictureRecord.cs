/*
 * Works on table JT_Picture. An instance binds to one picture by ID, while static helpers update a
 * picture's HTML generation status or delete pictures by ID with a class list, or by member. Each
 * helper returns the affected-row count from ExecuteNonQuery and rethrows failures with context in
 * the message.
 */
using System;
using Just.Utility;
using Just.DataBase;
using Just.Web;
using Just.CmsKenel;
using Just.CmsKenel.Model;
using Just.CmsKenel.Cache;

namespace Just.CmsKenel.DAL.Picture
{
    /// <summary>
    /// 处理单个图片信息
    /// </summary>
    public class JcPictureRecord : JcRecord
    {
        /// <summary>
        /// 实例化一个图片对象
        /// </summary>
        /// <param name="iID">图片ID</param>
        public JcPictureRecord(int iID)
        {
            JTableName = "JT_Picture";
            JKeyValue = iID;
        }

        /// <summary>
        /// 更改图片生成状态
        /// </summary>
        /// <param name="iPictureID">图片ID</param>
        /// <param name="iStatus">状态值 0 为未生成 1 已生成 2 重新生成</param>
        public static int UpdateHtmlStatus(int iPictureID, int iStatus)
        {
            try
            {
                // The status value is written as given, following the documented meanings 0 not
                // generated, 1 generated and 2 regenerate.
                return JcDbFactory.ExecuteNonQuery("Update JT_Picture Set IsMade=" + iStatus.ToString() + " Where ID=" + iPictureID.ToString());
            }
            catch (Exception ex)
            {
                throw new Exception("设置图片[ID:" + iPictureID.ToString() + "]是否已生成HTML出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 删除指定类别下的图片
        /// </summary>
        /// <param name="iPictureID">图片ID</param>
        /// <param name="sClassIDList">类别列表</param>
        public static int DeleteByClassID(int iPictureID, string sClassIDList)
        {
            try
            {
                // The list may contain only digits and commas, such as '3,5,8'; '3, 5' with a
                // space fails the check and 0 is returned without running a query.
                if (System.Text.RegularExpressions.Regex.IsMatch(sClassIDList, "^[\\d\\,]+$"))
                    return JcDbFactory.ExecuteNonQuery("delete from JT_Picture Where id=" + iPictureID.ToString() + " and ClassID in (" + sClassIDList + ")");
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // The message includes the full delete statement and the class list as passed.
                throw new Exception("[JcPictureRecord.DeleteByClassID]删除图片[delete from JT_Picture Where id=" + iPictureID.ToString() + " and ClassID in (" + sClassIDList + ")]出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 删除会员的图片
        /// </summary>
        public static int DeleteByMemberID(string sMemberID)
        {
            try
            {
                // Quotes in the member ID are doubled inside the literal; this overload removes
                // every picture whose Adder is that member.
                return JcDbFactory.ExecuteNonQuery("delete from JT_Picture Where Adder = '" + sMemberID.Replace("'", "''") + "'");
            }
            catch (Exception ex)
            {
                throw new Exception("删除指定会员[" + sMemberID + "]的所有图片出错:" + ex.Message);
            }
        }

        /// <summary>
        /// 删除会员指定的图片
        /// </summary>
        public static int DeleteByMemberID(int iPictureID, string sMemberID)
        {
            try
            {
                // Deletes the picture only when its Adder is the given member, so 0 means the ID
                // didn't match or belonged to someone else.
                return JcDbFactory.ExecuteNonQuery("delete from JT_Picture Where id=" + iPictureID.ToString() + " and Adder = '" + sMemberID.Replace("'", "''") + "'");
            }
            catch (Exception ex)
            {
                throw new Exception("删除指定会员[" + sMemberID + "]的篇号[" + iPictureID.ToString() + "]图片出错:" + ex.Message);
            }
        }
    }
}
