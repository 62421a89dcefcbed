/*
 * Points the shared JcRecord machinery at one JT_Announce row, keyed by the ID given to the
 * constructor.
 */
using Just.DataBase;

namespace Just.CmsKenel.DAL.Announce
{
    /// <summary>
    /// JcAnnounceRecord 数据结构处理类
    /// </summary>
    public class JcAnnounceRecord : JcRecord
    {
        public JcAnnounceRecord(int iID)
        {
            JTableName = "JT_Announce";
            JKeyValue = iID;
        }
    }
}
