namespace Just.CmsKenel.TagsParser
{
    /// <summary>
    /// 类说明：标签格式产生的异常
    /// </summary>
    public class JcTagsFormatException:System.Exception   
    {
        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcTagsFormatException(string sMessage) : base(sMessage) { }
    }
}
