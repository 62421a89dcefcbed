namespace Just.CmsKenel.Model
{
	/// <summary>
	/// 频道页面布局类型
	/// </summary>
	public enum JcLayoutOption
	{
		 ArticleLayout_List,
		 ArticleLayout_Detail,
        SoftLayout_List,
        SoftLayout_Detail,
        PictrueLayout_List,
        PictrueLayout_Detail,
        MemberLayout_List,
        MemberLayout_Detail
	}
}
