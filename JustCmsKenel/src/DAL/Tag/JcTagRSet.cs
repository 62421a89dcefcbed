namespace Just.CmsKenel.DAL.Tag
{
	/// <summary>
	/// JcTagRSet 的摘要说明。
	/// </summary>
	public class JcTagRSet:Just.DataBase.JcRSet 
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public JcTagRSet()
		{
			{
				JTableName= "JT_Tag";
			}
		}
		
		/// <summary>
		/// 加载指定栏目，类型的所有标签
		/// </summary>
		public void LoadTags(int iModuleID,int iTagType)
		{
			{
				// Highest SortNum comes first, then the newest AddTime, then the larger id as the
				// final tie-breaker.
				LoadWith("ModuleID="+iModuleID.ToString()+" and TagType="+iTagType.ToString(),"SortNum desc,AddTime desc,id desc");
			}
		}
	}	
}
