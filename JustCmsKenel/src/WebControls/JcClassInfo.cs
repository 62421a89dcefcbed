/*
 * Shows one class's ID, title and description through the "ClassInfo" template, taking the class
 * from the "ClassID" query value or the property. When no row is found, the no-record message
 * replaces the template. Output is cached per ClassID.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.SessionState;
using Just.DataBase;
using Just.CmsKenel.WebControls;
using Just.CmsKenel;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 类详细信息控件
    /// </summary>
    [ToolboxData("<{0}:JcClassInfo runat=server></{0}:JcClassInfo>")]
    public class JcClassInfo : JcCmsControlBase
    {
        private int iClassID = 0;
     
        public JcClassInfo()
        {
            TemplateName = "ClassInfo";
		}

        /// <summary>
        /// 获取HTML代码
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // The cache key is the class ID alone, so each class is cached on its own.
            return GetCacheHtml(new OnRenderHtml(GetSingleHtml), new string[] { ClassID.ToString() });
        }

        #region 属性
        /// <summary>
        /// 设置或获取类别ID
        /// </summary>
        [Description("设置或获取类别ID"), Category("Appearance")]
        public int ClassID
        {
            set { iClassID = value; }
            // A valid "ClassID" query value wins; a missing or non-numeric one falls back to the
            // set value.
            get { return GetRequestInt("ClassID", iClassID); }
        }

        #endregion

        /// <summary>
        /// 初始化字段Tag值
        /// </summary>
        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            JcClassRecord rd = new JcClassRecord(ClassID);
            // FillTable loads the row; EOF below tells whether the ID exists.
            rd.FillTable();
            AddQuery();
            if (!rd.EOF)
            {
                base.InitTagList();
                htCommonTags.Add("类别ID", rd["ID"]);
                htCommonTags.Add("类别标题", rd["Title"]);
                htCommonTags.Add("类别描述", rd["Content"]);
            }
            else
            {
                // A missing class shows only the no-record text, and no tags are filled.
                sTemplate = sNoneRecordMessage; 
            }
        }
    }
}
