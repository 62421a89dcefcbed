/*
 * Special-topic record bound to a module, whose deletion also removes its collection rows.
 */
using Just.DataBase;

namespace Just.CmsKenel
{
	/// <summary>
	/// JcSpecialRecord 专题类。
	/// </summary>
    public class JcSpecialRecord : JcRecord
    {
        int _iModuleID = -1;
        public JcSpecialRecord(int iID, int iModuleID)
            : base()
        {
            this.JTableName = "JT_Special";
            this.JKeyValue = iID;
            this._iModuleID = iModuleID;
        }
        public override int Delete()
        {
            // Collection rows for this special within its module are removed before the special
            // itself.
            JcDbFactory.ExecuteNonQuery("delete from JT_SpecialCollection Where ModuleID=" + _iModuleID.ToString() + " and SpecialID=" + this.KeyValue.ToString());
            return base.Delete();
        }
    }
}
