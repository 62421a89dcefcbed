/*
 * Property bag for one kind of file that an HTML builder or template tag can produce; every value
 * is a plain string with no validation or defaults.
 */
namespace Just.CmsKenel.Model
{
    /// <summary>
    /// 该类描述一个文件生成或模板标签的若干可生成文件类型的实体信息，如JcNewsHtml实体信息
    /// </summary>
    public class JcSubTemplateType
    {
        /// <summary>
        /// Every property starts as null until a caller sets it.
        /// </summary>
        public JcSubTemplateType()
        {
        }

        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        
        private string _templatetype;
        public string TemplateType
        {
            get { return _templatetype; }
            set { _templatetype = value; }
        }

        private string _targetfile;
        public string TargetFile
        {
            get { return _targetfile; }
            set { _targetfile = value; }
        }

        private string _defaulttemplate;
        public string DefaultTemplate
        {
            get { return _defaulttemplate; }
            set { _defaulttemplate = value; }
        }
        
        /// <summary>
        /// MakeHtml is held as text rather than a bool, and this class gives it no meaning.
        /// </summary>
        private string _makehtml;
        public string MakeHtml
        {
            get { return _makehtml; }
            set { _makehtml = value; }
        }
        
        private string _buildname;
        public string BuildName
        {
            get { return _buildname; }
            set { _buildname = value; }
        }
        
        private string _buildextend;
        public string BuildExtend
        {
            get { return _buildextend; }
            set { _buildextend = value; }
        }
        
        /// <summary>
        /// TagName, like every other property here, is stored and returned unchanged.
        /// </summary>
        private string _tagname;
        public string TagName
        {
            get { return _tagname; }
            set { _tagname = value; }
        }
    }
}
