/*
 * Plain data holder for one module. JcGlobalMessage.LoadModuleTable fills one per Module element
 * from its attributes and exposes the results through ModuleList.
 */
namespace Just.CmsKenel.Model
{
    /// <summary>
    /// 模块类
    /// </summary>
    public class JcModule
    {
        /// <summary>
        /// Each field mirrors one attribute: ModuleID, Name, RequestKey, SpaceName, IsHaveClass and
        /// Enable. LoadModuleTable converts ModuleID to int and the two flags to bool while
        /// reading.
        /// </summary>
        private int    iModuleID;
        private string sModuleName;
        private string sRequestKey;
        private string sSpaceName;
        private bool   isHaveClass;
        private bool   enable;

        #region 属性
        /// <summary>
        /// 模块ID
        /// </summary>
        public int ModuleID
        {
            get { return iModuleID; }
            set { iModuleID = value; }
        }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName
        {
            get { return sModuleName; }
            set { sModuleName = value; }
        }
        /// <summary>
        /// 模块URL参数
        /// </summary>
        public string RequestKey
        {
            get { return sRequestKey; }
            set { sRequestKey = value; }
        }
        /// <summary>
        /// 模块命名空间
        /// </summary>
        public string SpaceName
        {
            get { return sSpaceName; }
            set { sSpaceName = value; }
        }
        /// <summary>
        /// 模块是否具有栏目
        /// </summary>
        public bool IsHaveClass
        {
            get { return isHaveClass; }
            set { isHaveClass = value; }
        }
        /// <summary>
        /// 模块是否可用
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
        #endregion

        /// <summary>
        /// Values stay at their type defaults (0, null, false) until LoadModuleTable or a caller
        /// sets them.
        /// </summary>
        public JcModule()
        {
        }
    }
}
