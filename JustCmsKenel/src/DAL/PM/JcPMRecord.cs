/*
 * Sends and deletes site messages kept in JT_PM. The single-receiver PostMessage looks the
 * receiver up as a member and inserts a new unread message only when that lookup finds a row. The
 * array overload calls it once per receiver and counts the successes. DelMemberPM deletes by ID
 * only when the message belongs to the given receiver. Failures are rethrown as new exceptions
 * whose text names the people or ID involved.
 */
using System;
using System.Text;

using Just.CmsKenel.DAL.Member;
using Just.DataBase;
namespace Just.CmsKenel.DAL.PM
{
    public class JcPMRecord:JcRecord
    {
        public JcPMRecord(int iID)
        {
            JTableName = "JT_PM";
            JKeyValue = iID;
        }
        public static bool PostMessage(string sSender, string sReceiver, string sTitle, string sContent)
        {
            try
            {
                // The receiver is loaded as a member record; a non-empty result (EOF false) is
                // what allows the message to be written.
                JcMemberRecord mr = new JcMemberRecord(sReceiver);
                mr.FillTable();
                if (!mr.EOF)
                {
                    // A key of 0 gives a fresh record to fill and insert; AddTime is set to the
                    // current time and IsRead to 0, so the message starts unread.
                    JcPMRecord pr = new JcPMRecord(0);
                    pr.FillTable();
                    pr["Sender"] = sSender;
                    pr["Receiver"] = sReceiver;
                    pr["Title"] = sTitle;
                    pr["Content"] = sContent;
                    pr["AddTime"] = System.DateTime.Now;
                    pr["IsRead"] = 0;
                    pr.Insert();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw (new Exception("<span>[" + sSender + "]</span>发送给<span>[" + sReceiver + "]</span>站内短信息时出现异常" + e.Message));
            }
        }
        public static int PostMessage(string sSender, string[] arrReceiver, string sTitle, string sContent)
        {
            // Collects each receiver name as it is tried, so a failure message lists the receivers
            // reached, up to and including the one that failed.
            StringBuilder sb = new StringBuilder();
            int iReceiverCount = 0;
            try
            {
                for (int i = 0; i < arrReceiver.Length; i++)
                {
                    sb.Append(arrReceiver[i]);
                    // Only receivers that exist as members are counted, e.g. three names with one
                    // unknown returns 2; a null array throws inside the try and is wrapped.
                    if (PostMessage(sSender, arrReceiver[i], sTitle, sContent))
                    {
                        iReceiverCount++;
                    }
                }
            }
            catch (Exception e)
            {

                throw (new Exception("发送站内至<span>[" + sb.ToString() + "]</span>短信息时出现异常" + e.Message));
            }
            return iReceiverCount;
        }
        public static int DelMemberPM(string sMemberID, int iPMID)
        {
            try
            {
                // Matching on both Receiver and ID limits the delete to messages addressed to that
                // member; ExecuteNonQuery's result is returned as is.
                return JcDbFactory.ExecuteNonQuery("Delete from JT_PM Where Receiver='" + sMemberID.Replace("'","''") + "' and ID=" + iPMID);
            }
            catch (Exception e)
            {
                throw (new Exception("删除<span>["+sMemberID+"]</span>站内短信息<span>[ID:"+iPMID+"]</span>时出现异常" + e.Message));
            }
        }
    }
}
