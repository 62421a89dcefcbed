/*
 * Holds the state of one cache entry: its key, cached text, hit and update counters, last update
 * time, a refresh span defaulting to 600, and two delegates that can rebuild the content and its
 * extra parameters. The class has no logic of its own. Each property reads or writes its backing
 * field directly, so the code that uses an entry must update the counters, the timestamp and the
 * content itself.
 */
using System;

namespace Just.CmsKenel.Cache
{
    /// <summary>
    /// Cache的单元
    /// </summary>
    public class JcCacheUnit
    {
        /// <summary>
        /// 缓存的键名
        /// </summary>
        string sCacheKey = "";
        /// <summary>
        /// 上一次更新时间
        /// </summary>
        DateTime tLastUpdateTime = DateTime.Now;
        /// <summary>
        /// 刷新时间跨度
        /// </summary>
        int iRefreshTimeSpan = 600;
        /// <summary>
        /// 获取缓存次数
        /// </summary>
        int iHitSum = 0;
        /// <summary>
        /// 更新次数
        /// </summary>
        int iUpdateSum = 0;
        /// <summary>
        /// 重新加载的调用方法
        /// </summary>
        CacheContentRefreshHandler _CacheContentHandler = null;
        /// <summary>
        /// 对重新加载前处理扩展参数的方法
        /// </summary>
        ExtentParamsRefreshHandler _ExtentParamsRefreshHandler = null;
        /// <summary>
        /// 扩展参数
        /// </summary>
        string[] sExtentParams;
        /// <summary>
        /// 缓存内容
        /// </summary>
        string sCacehContent = "";

        public JcCacheUnit()
        {

        }

        #region 属性
        /// <summary>
        /// 获得或设置缓存键名
        /// </summary>
        public string CacheKey
        {
            get { return sCacheKey; }
            set { sCacheKey = value; }
        }

        /// <summary>
        /// 获得或设置上一次更新时间
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return tLastUpdateTime; }
            set { tLastUpdateTime = value; }
        }

        /// <summary>
        /// 获得或设置刷新时间跨度
        /// </summary>
        public int RefreshTimeSpan
        {
            get { return iRefreshTimeSpan; }
            set { iRefreshTimeSpan = value; }
        }
        /// <summary>
        /// 获得或设置获取缓存次数
        /// </summary>
        public int HitSum
        {
            get { return iHitSum; }
            set { iHitSum = value; }
        }
        /// <summary>
        /// 获得或设置更新次数
        /// </summary>
        public int UpdateSum
        {
            get { return iUpdateSum; }
            set { iUpdateSum = value; }
        }
        /// <summary>
        /// 获得或设置内容刷新时调用的方法
        /// </summary>
        public CacheContentRefreshHandler CacheContentRefreshMethod
        {
            get { return _CacheContentHandler; }
            set { _CacheContentHandler = value; }
        }
        /// <summary>
        /// 获得或设置对重加载前处理扩展参数的方法
        /// </summary>
        public ExtentParamsRefreshHandler ExtentParamsRefreshMethod
        {
            get { return _ExtentParamsRefreshHandler; }
            set { _ExtentParamsRefreshHandler = value; }
        }
        /// <summary>
        /// 获得或设置重载实参
        /// </summary>
        public string[] ExtentParams
        {
            get { return sExtentParams; }
            set { sExtentParams = value; }
        }
        /// <summary>
        /// 获得或设置缓存内容
        /// </summary>
        public string CacheContent
        {
            get { return sCacehContent; }
            set { sCacehContent = value; }
        }
        #endregion

        /// <summary>
        /// Takes no arguments and returns the new cached text, so any inputs it needs must be
        /// captured by the delegate itself or taken from ExtentParams.
        /// </summary>
        public delegate string CacheContentRefreshHandler();
        /// <summary>
        /// Returns a fresh parameter array, meant to be stored into ExtentParams before the content
        /// is reloaded.
        /// </summary>
        public delegate string[] ExtentParamsRefreshHandler();
    }
}
