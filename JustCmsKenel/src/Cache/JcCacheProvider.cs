using System.Collections.Generic;

namespace Just.CmsKenel.Cache
{
	/// <summary>
	/// 缓存单元的容器,JcMemoryCache与JcFileCache共用
	/// </summary>
	public static class JcCacheProvider
	{
		/// <summary>
		/// 以缓存Key为键的缓存单元
		/// </summary>
		public static readonly Dictionary<string, JcCacheUnit> CacheContainer = new Dictionary<string, JcCacheUnit>();
	}
}
