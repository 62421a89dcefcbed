/*
 * Wraps the JT_ExtentUrl table: the constructor binds a record to one row ID, and RemoveUrl
 * deletes every URL row that belongs to one channel and record pair.
 */
using System.Web;
using Just.CmsKenel.Html;
using Just.CmsKenel.DAL;
using Just.CmsKenel.Model;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Utility
{
    public class JcExtentUrlRecord : JcRecord
    {
        public JcExtentUrlRecord(int iID)
        {
            JTableName = "JT_ExtentUrl";
            JKeyValue = iID;
        }

        public static int RemoveUrl(int iChannelID, int iRecordID)
        {
            // The channel id is matched against the ModuleID column. The method returns the value
            // that ExecuteNonQuery reports.
            return JcDbFactory.ExecuteNonQuery("Delete from JT_ExtentUrl Where ModuleID=" + iChannelID.ToString() + " and RecordID=" + iRecordID.ToString());
        }
    }
}
