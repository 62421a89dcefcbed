/*
 * Lists template types with fixed numbers 1 to 10, so no member is 0.
 */
using System;
namespace Just.CmsKenel.Model
{
	/// <summary>
	/// 模板类型
	/// </summary>
	public enum JcTemplateTypeOption
	{
		 Index=1,
		 List=2,
		 View=3,
		 Link=4,
		 About=5,
		 Comment=6,
		 Guest=7,
		 AnnouceList=8,
		 AnnouceView = 9,
		 Vote=10,
		
	}
}
