/*
 * A record set over JT_ExtentUrl; LoadWithChannel picks the rows of one module and record, with
 * the highest ID first.
 */
using Just.DataBase;
using Just.CmsKenel.DAL.Utility;

namespace Just.CmsKenel.DAL.Utility
{
    public class JcExtentUrlRSet:JcRSet
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public JcExtentUrlRSet()
        {
            JTableName = "JT_ExtentUrl";
        }
        public void LoadWithChannel(int iChannelID, int iReocrdID)
        {
            // Both values are ints, so they enter the filter without quoting.
            LoadWith("ModuleID=" + iChannelID + " and RecordID=" + iReocrdID, "ID desc");
        }
    }
}
