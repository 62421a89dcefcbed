/*
 * A record set over JT_PM with two loaders, one for the messages a member received and one for the
 * messages they sent. Both lists come back newest first. Any failure is rethrown with the member
 * ID in the message.
 */
using System;

namespace Just.CmsKenel.DAL.PM
{
    using Just.DataBase;

    /// <summary>
    /// jc_Pm记录集对象
    /// 
    /// @file jc_pm_rset.cs
    /// @date 2008-08-06 10:56
    /// </summary>
    public class JcPMRSet : JcRSet
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public JcPMRSet() 
        {
            JTableName = "JT_PM";
        }

        #endregion

        #region 网站开发需要定义的方法
        /// <summary>
        /// 载入收件箱的消息列表
        /// </summary>
        /// <param name="sMemberID"></param>
        public void LoadReceiveList(string sMemberID)
        {
            try
            {
                // Quotes in the member ID are doubled before embedding. Rows with the same Addtime
                // are ordered by descending ID so the list order is stable.
                LoadWith("Receiver='" + sMemberID.Replace("'", "''") + "'", "Addtime desc, ID desc");
            }
            catch (Exception err)
            {
                throw new Exception("载入[" + sMemberID + "]的收件列表记录集出错:" + err.Message);
            }
        }
        /// <summary>
        /// 载入发件箱的消息列表
        /// </summary>
        /// <param name="sMemberID"></param>
        public void LoadSenderList(string sMemberID)
        {
            try
            {
                // Same query and ordering as the inbox, but filtered on the Sender column instead
                // of Receiver.
                LoadWith("Sender='" + sMemberID.Replace("'", "''") + "'", "Addtime desc, ID desc");
            }
            catch (Exception err)
            {
                throw new Exception("载入[" + sMemberID + "]的发件列表记录集出错:" + err.Message);
            } 
        }
        #endregion
    }
}
