/*
 * Points a record set at the JT_VoteTheme table.
 */
namespace Just.CmsKenel.DAL.Vote
{
    public class JcVoteThemeRSet:Just.DataBase.JcRSet
	{
		/// <summary>
		/// 获取一个投票主题记录集
		/// </summary>
		public JcVoteThemeRSet()
		{
			JTableName="JT_VoteTheme";
		}
	}
}
