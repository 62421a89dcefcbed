/*
 * List control for open jobs (EndTime later than now), filtered by job name and class and sorted
 * by one of four orders. InitRecordSet builds the WHERE and ORDER BY text and the query string for
 * page links, then loads one page; InitTagList fills the template tags for each row. Search, class
 * and order values can all come from the request, and each mix of them with the page number is
 * cached on its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just;
using System.Text;
using System.Web.SessionState;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Job;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 职位列表控件
    /// </summary>
    [ToolboxData("<{0}:JcJobList runat=server></{0}:JcJobList>")]
    public class JcJobList : JcCmsListBase
    {
        /// <summary>
        /// 内容排序方式
        /// </summary>
        public enum emOrder { 
            /// <summary>
            /// 添加时间降序排序
            /// </summary>
            AddTimeDesc, 
            
            /// <summary>
            /// 开始时间降序排序
            /// </summary>
            BeginTimeDesc,
            
            /// <summary>
            /// 结束时间降序排序
            /// </summary>
            EndTimeDesc,
            
            /// <summary>
            /// 浏览次数降序排序
            /// </summary>
            HitsDesc };

        /// <summary>
        /// Set value; a "_SelectedClassID" query value overrides it.
        /// </summary>
        private int iClassID = 0;               //搜索的类别ID
        private string sJobName = "";            //搜索的职位名称
        /// <summary>
        /// Set value; a valid "Order" request value overrides it.
        /// </summary>
        private emOrder _emOrder = emOrder.AddTimeDesc; //排序方式

        public JcJobList()
        {
            TemplateName = "JobList";         //默认模板名
       }

        /// <summary>
        /// 数据初始化
        /// </summary>
        protected override void InitRecordSet()
        {
			//构造查询条件

            string sWhere = "EndTime >" + JcDbFactory.GetDBTime(System.DateTime.Now);
            string sOrder = "";
            StringBuilder sb = new StringBuilder();
            // The template is read by name and skin.
            sTemplate = JcTemplate.GetTemplate(TemplateName, SkinName);
            JcJobRSet rs = new JcJobRSet();

            if (JobName.Length > 0)
            {
                // JobName comes from GetRequestString, so its single quotes are already doubled
                // for this literal.
                sWhere = sWhere + " and JobName like '%" + JobName + "%'";
                sLinkPath += "&JobName=" + HttpUtility.UrlEncodeUnicode(JobName);
            }
                     
            if (ClassID != 0)
            {
                // ClassTree holds IDs between "|" marks, so "%|5|%" matches a tree like "|1|5|"
                // but not "|15|".
                sWhere = sWhere + " and ClassTree like '%|" + ClassID.ToString() + "|%'";
                // The key matches the one the ClassID getter reads, so page links keep the class
                // filter.
                sLinkPath += "&_SelectedClassID=" + ClassID.ToString();
            }

			// ID asc orders jobs with the same sort value; the default branch covers enum values
			// outside the four names.
			switch (Order)
			{
				case emOrder.AddTimeDesc:
					sOrder = "AddTime desc,ID asc";
					break;
				case emOrder.BeginTimeDesc:
					sOrder = "BeginTime desc,ID asc";
					break;
                case emOrder.EndTimeDesc:
					sOrder = "EndTime desc,ID asc";
					break;
				case emOrder.HitsDesc:
					sOrder = "Hits desc,ID asc";
					break;
				default:
					sOrder = "AddTime desc,ID asc";
					break;
			}
            // The order and condition are set on the record set, then Load runs the query with the
            // paging values below.
            rs.SqlOrderBy = sOrder;
            rs.SqlWhere = sWhere;

            rs.Page = CurrPage;
            // One page holds Rows × Cols jobs.
            rs.PageSize = Rows * Cols;
            rs.TopSum = Rows * Cols;
            rs.AllowPaging = AllowPaging;

            rs.Load();

            iPageCount = rs.PageCount;

            if (sLinkPath.Length > 0)
            {
                // Turns "&JobName=x&_SelectedClassID=5" into "?JobName=x&_SelectedClassID=5"; with
                // no filter the links start from "?".
                sLinkPath = "?" + sLinkPath.Substring(1, sLinkPath.Length - 1);
            }
            else
            {
                sLinkPath = "?";
            }
            _dtDataSource = rs.DataTable;
        }

        /// <summary>
        /// 初始化字段Tag值
        /// </summary>
        protected override void InitTagList(System.Data.DataRow row)
        { 
            //基本信息
            htCommonTags.Clear();
            // Each row starts from the emptied table cleared just above, so no tag from the
            // previous row carries over.
            htCommonTags.Add("职位ID", row["ID"]);
            if (JobName.Length > 0)
            {
                // Case-sensitive Replace wraps each exact occurrence of the search text in the
                // keyword span.
                htCommonTags.Add("职位名称", Convert.ToString(row["JobName"]).Replace(JobName, "<span class=\"keyword\">" + JobName + "</span>"));
            }
            else
            {
                htCommonTags.Add("职位名称", row["JobName"]);
            }
            htCommonTags.Add("职位描述", row["JobDescription"]);
            htCommonTags.Add("职位要求", row["JobRequire"]);
            htCommonTags.Add("工作地点", row["WorkPlace"]);
            htCommonTags.Add("开始时间", row["BeginTime"]);
            htCommonTags.Add("结束时间", row["EndTime"]);
            htCommonTags.Add("薪资待遇", row["Emolument"]);
            htCommonTags.Add("职位类别", row["ClassName"]);
            htCommonTags.Add("浏览次数", row["Hits"]);
            htCommonTags.Add("应聘人数", row["MemberJobSum"]);
            htCommonTags.Add("类别ID", row["ClassID"]);
            htCommonTags.Add("类别名称", row["ClassName"]);
            // The link calls a client-side AddMyJob function with the job ID.
            htCommonTags.Add("应聘链接", "javascript:AddMyJob(" + Convert.ToString(row["ID"]) + ");");
        }

        #region 属性

        /// <summary>
        /// 设置或获取搜索的职位名称
        /// </summary>
        public string JobName
        {
            set { sJobName = value; }
            get { return GetRequestString("JobName", sJobName); }
        }

        /// <summary>
        /// 设置或获取搜索的类别ID
        /// </summary>
        public int ClassID
        {
            set { iClassID = value; }
            get { return GetRequestInt("_SelectedClassID", iClassID); }
        }

        /// <summary>
        /// 设置内容排序方式
        /// </summary>
        public emOrder Order
        {
            set { _emOrder = value; }
            get
            {
                // Request["Order"] also looks beyond the query string (form, cookies, server
                // variables); an unknown value gives AddTimeDesc.
                if (this.Page.Request["Order"] != null)
                {
                    switch (this.Page.Request["Order"])
                    {
                        case "AddTimeDesc":
                            // The request value is stored in _emOrder, so it replaces any value
                            // set on the control.
                            _emOrder = emOrder.AddTimeDesc;
                            break;
                        case "BeginTimeDesc":
                            _emOrder = emOrder.BeginTimeDesc;
                            break;
                        case "EndTimeDesc":
                            _emOrder = emOrder.EndTimeDesc;
                            break;
                        case "HitsDesc":
                            _emOrder = emOrder.HitsDesc;
                            break;
                        default:
                            _emOrder = emOrder.AddTimeDesc;
                            break;
                    }
                }
                return _emOrder;
            }
        }

        #endregion

        /// <summary>
        /// 获取HTML代码
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // Page, class, name and order together form the cache key, so each mix is cached on
            // its own.
            return GetCacheHtml(new OnRenderHtml(GetListHtml), new string[] { CurrPage.ToString(), ClassID.ToString(), JobName, Order.ToString() });
        }

    }
}
