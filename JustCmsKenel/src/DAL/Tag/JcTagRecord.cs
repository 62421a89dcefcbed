/*
 * Binds a JcRecord to one JT_Tag row by ID.
 */
using Just.DataBase;

namespace Just.CmsKenel.DAL.Tag
{
    public class JcTagRecord : JcRecord
    {
        public JcTagRecord(int iID)
        {
            JTableName = "JT_Tag";
            JKeyValue = iID;
        }
    }
}
