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
        MemberLayout_Detail,
        // The pages' names: layout code n is the list and n00 the add/edit form of
        // 1 Article, 2 Content (Member), 3 Image (Pictrue), 4 Download (Soft).
        Article = ArticleLayout_List, ArticleWrite = ArticleLayout_Detail, under1 = Article, side1 = ArticleWrite,
        /// <summary>
        /// These aliases share values with the layout members, e.g. Article and under1 are 0, and
        /// AdminChannel is 3. Enum.ToString on a shared value may return any of its names, so
        /// compare values rather than names.
        /// </summary>
        Content = MemberLayout_List, ContentWrite = MemberLayout_Detail, under2 = Content, side2 = ContentWrite,
        Image = PictrueLayout_List, ImageWrite = PictrueLayout_Detail, under3 = Image, side3 = ImageWrite,
        Download = SoftLayout_List, DownloadWrite = SoftLayout_Detail, under4 = Download, side4 = DownloadWrite,
        CenterAdmin_FormLayout = ArticleWrite, AdminChannel = DownloadWrite, AddOrEditLayout = ImageWrite
	}
}
