namespace Just.CmsKenel.TagsParser
{
	/// <summary>
	/// ITagsParser 的摘要说明
	/// </summary>
	public interface ITagsParser
	{
        /// <summary>
        /// Returns the processed HTML. The passed string itself cannot change, since C# strings are
        /// immutable.
        /// </summary>
        string ParseTag(string sOldHtml);
	}
}
