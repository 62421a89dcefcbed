/*
 * Binds the row-set base to the JT_Online table.
 */
using Just.DataBase;

namespace Just.CmsKenel
{
    public class JcOnlineRSet : JcRSet
    {
        public JcOnlineRSet()
        {
            JTableName = "JT_Online";
        }
    }
}
