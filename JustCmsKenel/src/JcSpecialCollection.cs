/*
 * Builds a record set over a subquery: rows of the module's own table whose id appears in that
 * module's JT_Special CollectionList values.
 */
using Just;
using Just.Web;
using Just.DataBase;

namespace Just.CmsKenel
{
    /// <summary>
    /// 内容图集的操作类
    /// </summary>
    public class JcSpecialCollection : JcRSet
    {
        public JcSpecialCollection(int iModuleID)
        {
            JTableName = "(select * from JT_" + JcModuleHelper.GetModuleSpaceName(iModuleID) + " where id in (select CollectionList from JT_Special Where ModuleID="+iModuleID.ToString()+"))";
        }
    }
}
