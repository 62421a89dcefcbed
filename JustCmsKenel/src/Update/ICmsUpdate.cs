namespace Just.CmsKenel.Update
{
	/// <summary>
    /// 版本升级的基本接口
    /// </summary>
    public interface ICmsUpdate
	{
        /// <summary>
        /// 升级方法
        /// </summary>
        bool Update(out string sErrMessage);
        /// <summary>
        /// 升级描述
        /// </summary>
        string UpdateDescription
        {
            get;
        }
        /// <summary>
        /// 升级到版本号
        /// </summary>
        string UpdateVersion
        {
            get;
        }
        /// <summary>
        /// 待升级版本号
        /// </summary>
        string FitVersion
        {
            // With UpdateVersion, this gives the from/to pair of one upgrade step. Update reports
            // failure by returning false and setting sErrMessage.
            get;
        }

    }
}
