/*
 * Renders a paged list of custom orders of one OrderType. InitRecordSet loads the matching rows,
 * newest first, into the data source, and InitTagList turns each row into template tags. Fixed
 * contact columns become fixed tags. The custom fields are split out of two separator-joined
 * columns and renamed through the Field entries of the order type's XML config file. Rendered HTML
 * is cached per page number and order type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL;
using Just.CmsKenel.DAL.CustomOrder;
using Just.CmsKenel.Cache;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcCustomOrderList runat=server></{0}:JcCustomOrderList>")]
    public class JcCustomOrderList : JcCmsListBase
    {
        /// <summary>
        /// 属性.订单Xor文件名称
        /// </summary>
        public string OrderType
        {
            // A form value named OrderType, when present, takes precedence over the value set on
            // the control.
            get { return GetRequestFormStr("OrderType", _sOrderType); }
            set { _sOrderType = value; }
        }
        private string _sOrderType = "";
        public JcCustomOrderList()
        {
            TemplateName = "CustomOrderList";
        }

        protected override void InitRecordSet()
        {
            sTemplate = TemplateHtml;
            // Single quotes are doubled, so an order type such as O'Neil becomes 'O''Neil' inside
            // the SQL literal. A null OrderType becomes an empty string.
            string sqlWhere = "OrderType='"+(OrderType ?? "").Replace("'", "''")+"'";
            JcCustomOrderRSet rsCustomOrder = new JcCustomOrderRSet();
            rsCustomOrder.Page = CurrPage;
            rsCustomOrder.PageSize = Rows * Cols;
            // Both the page size and the top limit are Rows * Cols; for example, 5 rows and 2
            // columns give 10 orders per page.
            rsCustomOrder.TopSum = Rows * Cols;
            rsCustomOrder.AllowPaging = AllowPaging;
            // Sorts newest first; ID desc orders rows that share the same AddTime.
            rsCustomOrder.LoadWith(sqlWhere, "AddTime desc, ID desc");
            AddQuery();
            iPageCount = rsCustomOrder.PageCount;
            sLinkPath = "?";
            _dtDataSource = rsCustomOrder.DataTable;
        }

        protected override void InitTagList(System.Data.DataRow row)
        {
            htCommonTags.Add("姓名", row["OrderUser"]);
            htCommonTags.Add("联系电话", row["LinkPhone"]);
            htCommonTags.Add("手机号码", row["LinkMobile"]);
            htCommonTags.Add("电子邮件", row["Email"]);
            htCommonTags.Add("QQ或MSN", row["QQ"]);
            string customFieldKeys = row["CustomFieldKeys"].ToString();
            string customFieldValues = row["CustomFieldValues"].ToString();
            //分隔出原始的表单Key和Value
            string[] formKeyArr = System.Text.RegularExpressions.Regex.Split(customFieldKeys, "###JUST###", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Keys and values are split on the same separator, so the piece at index i of the
            // values belongs to the key at index i.
            string[] formValueArr = System.Text.RegularExpressions.Regex.Split(customFieldValues, "###JUST###", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string customeType = row["OrderType"].ToString();
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // The config file is reloaded for every row, because each row carries its own
            // OrderType.
            document.Load(GetOrderConfigPath(customeType));
            System.Xml.XmlNodeList currFormInfoNode = document.GetElementsByTagName("Field");
            Dictionary<string, string> dictFormKeyAndTagName = new Dictionary<string, string>();
            foreach (System.Xml.XmlNode xn in currFormInfoNode) 
            {
                // Dictionary.Add throws if two Field nodes share a FormName, and reading the
                // attribute throws if a node lacks FormName or TagName.
                dictFormKeyAndTagName.Add(xn.Attributes["FormName"].Value,xn.Attributes["TagName"].Value);
 
            }
            // The last split piece is skipped. For stored keys "a###JUST###b###JUST###", the split
            // gives "a", "b" and "", so only a and b become tags.
            for (int i = 0; i < formKeyArr.Length-1; i++)
            {
                // A stored key with no matching FormName in the config throws
                // KeyNotFoundException. There must be at least as many values as the keys used.
                htCommonTags.Add(dictFormKeyAndTagName[formKeyArr[i]], formValueArr[i]);
            }
        }

        public override string GetRenderHtml()
        {
            // Cached per page number and order type.
            return GetCacheHtml(GetListHtml, new string[] { CurrPage.ToString(), OrderType ?? "" });
        }

        private static string GetOrderConfigPath(string customeType)
        {
            // Resolves the application-relative config folder to an absolute path.
            string sFolder = Path.GetFullPath(System.Web.HttpContext.Current.Server.MapPath("~/Config/CustomOrder/"));
            if (!sFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // With the trailing separator added, the prefix test below cannot match a sibling
                // folder whose name merely starts with CustomOrder.
                sFolder += Path.DirectorySeparatorChar;
            }
            string sPath = Path.GetFullPath(Path.Combine(sFolder, customeType + ".config"));
            // After GetFullPath collapses segments such as "..", any order type that resolves
            // outside the folder fails this test and is rejected with ArgumentException.
            if (!sPath.StartsWith(sFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid order type: " + customeType);
            }
            return sPath;
        }
    }
}
