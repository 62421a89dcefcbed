/*
 * Record set bound to the JT_Channel table; the constructor only names the table.
 */
using Just.Web;
using Just.DataBase;


namespace Just.CmsKenel.DAL.Channel
{
	/// <summary>
	/// 频道记录集
	/// </summary>
	public class JcChannelRSet : JcRSet
	{
		public JcChannelRSet()
        {
            JTableName = "JT_Channel";
        }
	}
}
