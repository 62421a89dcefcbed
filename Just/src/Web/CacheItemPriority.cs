namespace Just.Web
{
    /// <summary>
    /// 缓存项的优先级(与System.Web.Caching.CacheItemPriority同名,按名称转换)
    /// </summary>
    public enum CacheItemPriority
    {
        /// <summary>
        /// Values run from 1 to 6, and Default is an alias for Normal, so both equal 3.
        /// </summary>
        Low = 1, BelowNormal, Normal, AboveNormal, High, NotRemovable, Default = Normal
    }
}
