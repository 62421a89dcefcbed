/*
 * Declares the single member each setting type must provide: a read-only name, with no setter
 * required.
 */
using Just.Utility;
using Just.DataBase;
using Just.CmsKenel.DAL;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.Setting
{
	/// <summary>
    /// 关于设置的基本接口
    /// </summary>
    public interface ISetting
	{
        /// <summary>
        /// 配置名称
        /// </summary>
        string SettingName
        {
            get;
        }
    }
}
