/*
 * Runs the admin page that manages the articles of one channel: adding, editing, deleting,
 * searching with paging, batch flag changes, and optional static HTML generation. Page_Load checks
 * channel admin power and applies the channel's custom form layout. It then binds the class
 * dropdowns by power level and dispatches on the query "type" value to show the edit panel, delete
 * a record or show the list. InitArticleList reads filters either from posted search controls or
 * from the URL, runs a paged search, and writes them all back into the pager's link. Saving
 * inserts or updates depending on ArticleID in the query, then regenerates the chosen HTML pages;
 * the Ajax audit method and the batch handler change flags under the same class-scope rules.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Html;
using Just.CmsKenel.Model;

using Just.DataBase;
using Just.WebControls;
using Just.Utility;
using Just.CmsKenel.DAL.Article;

namespace RalviRio.Admin
{
	/// <summary>
	/// Admin_Article 的摘要说明。
	/// </summary>
	public partial class Admin_Article : JcPage
	{
        /// <summary>
        /// 页面样式
        /// </summary>
        protected string sStyle = "Common";

		/// <summary>
		/// 页面加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, EventArgs e)
		{
			///检查管理员频道权限
			base.CheckAdminChannelPower();

            //生成频道ID隐藏域，用于生成自定义表单时使用
            hidChannelID.Value = ChannelID.ToString();

			//定义执行结果变量
			int iResult;

			//初始化内层自定义表单
            try
            {
                // Applies the channel's custom form layout before anything is bound, so every
                // later step works on the configured form.
                SetCustomLayout(JcLayoutOption.CenterAdmin_FormLayout, ChannelID);
                HiddenLayoutButton(JcLayoutOption.CenterAdmin_FormLayout, ChannelID);
            }
            catch (Exception errMsg)
            {
                // The return stops the whole load, so neither the list nor the edit form is built
                // when the layout fails.
                ShowResult("载入频道[" + ChannelName + "]自定义表单配置时出现异常:" + errMsg.Message, EnumResult.iconError);
                return;
            }
            // Reached only after the layout loaded, clearing any earlier result message.
            HideResult();
            
            //注册AJAX 
            Ajax.Utility.RegisterTypeForAjax(typeof(Admin_Article));
			// Everything below shares one handler: a Response.Redirect abort is swallowed, and any
			// other exception is logged, not shown.
			try
			{
				//实例化栏目级类
				JcClassRSet rsetClass = new JcClassRSet();
                // Filled only for restricted admins; super and manage admins reuse rsetClass for
                // both dropdowns.
                JcClassRSet rsetSearchClass = new JcClassRSet();

                // SuperPower and ManagePower take the same unrestricted path here, in
                // InitArticleList and in the delete case.
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SuperPower || ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.ManagePower)
                {
                    //超级管理员，载入全部文章，载入权限内的栏目
                    rsetClass.LoadByChannelID(ChannelID);
                    // Both dropdowns read the same data set, so an unrestricted admin can file and
                    // search in every class of the channel.
                    ddlArticleClass.DataSource = rsetClass.DataTable.DataSet;

                    ddlSearchClass.DataSource = rsetClass.DataTable.DataSet;
                }
                else
                {
                    //受限管理员，载入权限内的文章，载入权限内的栏目
                    rsetClass.LoadByChannelID(ChannelID, ChannelClassAdminPower.AdminClassAdd);
                    // A restricted admin gets two scopes: new articles may only be filed under
                    // AdminClassAdd classes, but searching covers AdminClassManage classes.
                    rsetSearchClass.LoadByChannelID(ChannelID, ChannelClassAdminPower.AdminClassManage);
                    ddlArticleClass.DataSource = rsetClass.DataTable.DataSet;

                    ddlSearchClass.DataSource = rsetSearchClass.DataTable.DataSet;

                }

                // Only a channel with IsCreateHtml equal to 1 pre-checks HTML generation and shows
                // the build options; any other value leaves both as the markup sets them.
                JcChannelInfo ciInfo = JcChannelProvider.Current.GetChannelInfo(ChannelID);
                if (ciInfo.IsCreateHtml == 1)
                {
                    ckbIsMakeHtml.Checked = true;
                    divHtmlBuild.Visible = true;
                }
				
                // The access dropdown lists member groups by GroupName, and its value is the group
                // ID stored in the article's NeedPower field.
                ddlNeedPower.DataSource = JcGlobalMessage.GetMessage().GroupTable;
                ddlNeedPower.DataTextField = "GroupName";
                ddlNeedPower.DataValueField = "ID";
                ddlNeedPower.DataBind();

                // The client toggle gets the rendered IDs of the path box and the content row;
                // InitEditForm sets the same state on the server for external articles.
                ckbIsExternal.Attributes.Add("onclick", "ShowExternalUrl(this, '" + txtHtmlPath.ClientID + "','" + trContent.ClientID + "');");

				//预先绑定一个样式列表，该列表仅用于查看，禁止用于编辑内容时使用
				if(Request.QueryString["style"]!=null)
				{
                    // The style comes only from the query string and otherwise stays "Common".
                    sStyle = Request.QueryString["style"];
				}
				
				//当页面是回送时执行搜索内容列表的代码
				if(IsPostBack && "manage".Equals(Request.QueryString["type"]))
				{
					// Page_Load runs before control click events, so this rebinds the list from
					// the posted search controls first; a batch click then rebinds again from the
					// URL.
					InitArticleList(true);
				}
				
				//当页面是访问时执行内容列表和相关区域的代码
				if (!IsPostBack)
				{
					// Only first requests dispatch here; a missing or unknown type falls to
					// default and shows the list.
					switch (Request.QueryString["type"])
					{
						//载入新内容信息表，初始化信息表的所有数据显示出来，载入样式列表
						case "add":
                            //载入作者和所属会员
                            spnAdder.Text = JcMemberRecord.GetLoginInfo().MemberID;
                            // A new article's author defaults to the logged-in member's ID, the
                            // same value shown as the adder.
                            txtAuthor.Text = spnAdder.Text;
                            // The add time starts as the server's current time in its string form.
                            jdsAddTime.Value = DateTime.Now.ToString();
                            ckbIsChecked.Checked = true;
                            // A global page type of "html" also pre-checks generation, even when
                            // the channel flag at the top did not.
                            if (JcGlobalMessage.GetMessage().PageType.Equals("html"))
                                ckbIsMakeHtml.Checked = true;

							pnlArticleInfo.Visible = true;
							break;

						// 载入修改内容表单，初始化信息表的所有信息继承自数据库
						case "edit":
                            // Fills the form from the stored record; if it fails, the save button
                            // is hidden but the panel is still shown.
                            InitEditForm();					
							pnlArticleInfo.Visible = true;
							break;

						//开始删除内容，先检查权限，再删除选定内容+初始化内容列表信息
						case "del":
							// Stays 0 unless a delete call reports affected rows, which decides
							// the message below.
							iResult = 0;
							// Unrestricted admins delete by ID directly; restricted admins go
							// through DeleteByClassID with their manage classes.
							if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SuperPower || ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.ManagePower)
							{
								JcArticleRecord articleDeleteRecord = new JcArticleRecord(Convert.ToInt32(Request.QueryString["ArticleID"]));
								iResult = articleDeleteRecord.Delete();
							}
							else
							{
								//如果是受限管理员，那么调用管理范围控制的内容删除方法，在方法内部执行了权限判断
								iResult = JcArticleRecord.DeleteByClassID(Convert.ToInt32(Request.QueryString["ArticleID"]), ChannelClassAdminPower.AdminClassManage);
							}
							// A count above zero is success; zero is reported as the article
							// having already been deleted.
							if (iResult > 0)
							{
                                ShowResult("成功删除ID为<span>[" + Request.QueryString["ArticleID"] + "]</span>的" + ChannelName, EnumResult.iconInformation);
							}
							else
							{
                                ShowResult("删除ID为<span>[" + Request.QueryString["ArticleID"] + "]</span>的" + ChannelName + "失败，选定的" + ChannelName + "已经被删除");
							}
							// The list is rebuilt from URL parameters, so filters carried in the
							// delete link stay applied.
							InitArticleList(false);
							pnlArticleManage.Visible = true;
							break;

						// 不需要任何的参数，所以说留给以后扩充使用，使type参数没有值的情况下，显示内容列表
						case "special":
							// Shows no panel at all.
							break;
						// Also covers a missing type value, since switching on a null string
						// matches no case.
						default:
							InitArticleList(false);
							pnlArticleManage.Visible = true;
							break;
					}
				}//IsPost判断

			}
			catch(System.Threading.ThreadAbortException)
			{
				//不做任何操作

				/************************************
				不要注释掉这个，因为
				Response.Redirect需要引发System.Threading.ThreadAbortException
				这类异常。
				*/
			}
			catch(Exception errMsg)
			{				
                // Only the log receives the message; the page shows nothing for this failure.
                WriteLog("在载入" + ChannelName + "中心管理页面时出现异常：<span>" + errMsg.Message + "</span>", EnumLogType.ErrorMsg);
			}
		}

		/// <summary>
		/// 初始化内容列表数据
		/// </summary>
		/// <param name="isSearchPost">指示要处理的数据是从搜索表单回送回来的还是载入的，这是因为搜索表单回送的是客户端原始数据，而载入的数据是经过数据库信息验证后的数据</param>
        private void InitArticleList(bool isSearchPost)
		{
			// Any exception, such as a non-numeric Page or ClassID value, is shown as an error and
			// the list stays unbound.
			try
			{
				//栏目ID定义为-1
                int iChecked = -1;
                // -1 means no filter on that flag; 1 requires it set, and 0 (only reachable for
                // the checked flag) requires it unset.
                int iTop = -1;
                int iCommend = -1;
                int iHot = -1;
                string sKeyword = "";
                // Title is the keyword field when nothing else is chosen.
                JcArticleRSet.SearchOptions Stype = JcArticleRSet.SearchOptions.Title;
                int iClassID = -1;
                
                //初始化搜索参数
                if (isSearchPost)
                {
                    // The three radios are exclusive, so at most one of these assignments applies;
                    // with none checked, iChecked stays -1.
                    if (rdoAll.Checked) iChecked = -1;
                    if (rdoChecked.Checked) iChecked = 1;
                    if (rdoNotChecked.Checked) iChecked = 0;
                    
                    // A checkbox can only turn a filter on; unchecked leaves -1, so the search
                    // cannot ask for articles that are not hot, top or recommended.
                    if (ckbSearchIsCommend.Checked) iCommend = 1;
                    if (ckbSearchIsHot.Checked) iHot = 1;
                    if (ckbSearchIsTop.Checked) iTop = 1;

                    if (txtSearchKeyword.Text.Length > 0) sKeyword = txtSearchKeyword.Text;
                    // The dropdown's value string is mapped to the enum by the record set.
                    Stype = JcArticleRSet.GetSearchType(ddlSearchKeywordType.SelectedValue);

                    // "-1" in the class dropdown means all classes, leaving iClassID at -1.
                    if (!ddlSearchClass.Value.Equals("-1"))
                    {
                        iClassID = Convert.ToInt32(ddlSearchClass.Value);
                    }
                }
                else
                {
                    //从URL获取搜索参数
                    iChecked = GetRequestInt("isChecked", -1);
                    // GetRequestInt falls back to -1 when the parameter is absent, matching the
                    // defaults above.
                    iTop = GetRequestInt("isTop", -1);
                    iCommend = GetRequestInt("isCommend", -1);
                    iHot = GetRequestInt("isHot", -1);
                    sKeyword = GetRequestString("keyword", "");
                    iClassID = GetRequestInt("ClassID", -1);
                    // An absent SearchType resolves from "Title".
                    Stype = JcArticleRSet.GetSearchType(GetRequestString("SearchType", "Title"));

                    // Writes URL filters back into the controls so the next postback search starts
                    // from them: isChecked=0 checks rdoNotChecked, 1 checks rdoChecked, and -1 or
                    // any other number checks rdoAll.
                    switch (iChecked)
                    {
                        case 0:
                            rdoNotChecked.Checked = true;
                            break;
                        case 1:
                            rdoChecked.Checked = true;
                            break;
                        default:
                            rdoAll.Checked = true;
                            break;
                    }
                    // Only the value 1 ticks a box; -1, 0 or anything else leaves it clear.
                    ckbSearchIsHot.Checked = (iHot == 1 ? true : false);
                    ckbSearchIsCommend.Checked = (iCommend == 1 ? true : false);
                    ckbSearchIsTop.Checked = (iTop == 1 ? true : false);

                    txtSearchKeyword.Text = sKeyword;
                    // -1 selects the all-classes entry.
                    ddlSearchClass.Value = iClassID.ToString();
                    // Uses the raw query value rather than the parsed Stype, with the same "Title"
                    // fallback.
                    ddlSearchKeywordType.SelectedValue = GetRequestString("SearchType", "Title");
                }

				//实例化文章记录集，用于分页控制和数据载入
                JcArticleRSet rsetArticle = new JcArticleRSet();

				//分页控制参数
				rsetArticle.AllowPaging = true;
				// Twenty articles per page.
				rsetArticle.PageSize = 20;
				// A missing Page value converts to 0; how page 0 is treated is left to the record
				// set.
				rsetArticle.Page = Convert.ToInt32(Request.QueryString["Page"]);

                //文章列表载入控制
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.SuperPower || ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.ManagePower)
                {
                    //超级管理员，载入全部文章
                    rsetArticle.SearchArticle(ChannelID, sKeyword, Stype, "", iClassID, iChecked, iTop, iHot, iCommend, JcArticleRSet.OrderOptions.Desc);
                }
                else
                {
                    //受限管理员，载入权限内的文章
                    rsetArticle.SearchArticle(ChannelID, sKeyword, Stype, ChannelClassAdminPower.AdminClassManage, iClassID, iChecked, iTop, iHot, iCommend, JcArticleRSet.OrderOptions.Desc);
                }

                //显示文章列表
                dlArticleList.DataSource = rsetArticle.DataSource;
                // Binding raises dlArticleList_ItemDataBound once per row, which builds each title
                // link.
                dlArticleList.DataBind();

                //文章列表分页
                pbArticle.Page = rsetArticle.Page;
                // Page count comes from the search just run, so it reflects the active filters.
                pbArticle.PageCount = rsetArticle.PageCount;
                // Pager links re-enter with type=manage and every filter in the URL, taking the
                // URL branch above; for example keyword abc, checked only, class 5 yields
                // ...&keyword=abc&isChecked=1&isTop=-1&isCommend=-1&isHot=-1&ClassID=5.
                pbArticle.LinkPath = "Admin_Article.aspx?type=manage&ChannelID=" + ChannelID.ToString() + "&SearchType=" + Stype.ToString() + "&keyword=" + sKeyword
                    + "&isChecked=" + iChecked.ToString() + "&isTop=" + iTop.ToString() + "&isCommend=" + iCommend.ToString() + "&isHot=" + iHot.ToString() + "&ClassID=" + iClassID.ToString();
				
			}
			catch(Exception errMsg)
			{
                // Errors go to the visible result area, unlike Page_Load's log-only handler.
                ShowResult("在载入" + ChannelName + "管理列表时出现异常：<span>" + errMsg.Message+"</span>", EnumResult.iconError);
			}
		}

		/// <summary>
		/// 初始化编辑表单数据
		/// </summary>
		private void InitEditForm()
		{
			// Without ArticleID in the query nothing is loaded and the form keeps its markup
			// defaults.
			try
			{
				//检查是否传入文章ID，如果传入则表示实际上数据库中有此文章，初始化表单
				if (Request.QueryString["ArticleID"]!=null)
				{
					// A non-numeric ArticleID throws here and ends in the handler below.
					JcArticleRecord rdArticle = new JcArticleRecord(Convert.ToInt32(Request.QueryString["ArticleID"]));
					// Loads the record's columns so the string indexer below can read them.
					rdArticle.FillTable();

					//修改源
                    txtContent.Value = Convert.ToString(rdArticle["Content"]);

                    // Convert.ToString turns a database null into an empty string, so empty
                    // columns show as blank fields.
                    txtDescription.Text = Convert.ToString(rdArticle["Description"]);
                    txtHits.Text = Convert.ToString(rdArticle["Hits"]);
                    txtHtmlPath.Text = Convert.ToString(rdArticle["HtmlPath"]);

                    txtKeyword.Text = Convert.ToString(rdArticle["Keywords"]);
                    txtAuthor.Text = Convert.ToString(rdArticle["Author"]);
                    txtComefrom.Text = Convert.ToString(rdArticle["Comefrom"]);
                    txtMiniPicture.Text = Convert.ToString(rdArticle["MiniPicture"]);
                    txtNeedMoney.Text = Convert.ToString(rdArticle["NeedMoney"]);
                    txtPageSize.Text = Convert.ToString(rdArticle["PageSize"]);

                    txtSecondTitle.Text = Convert.ToString(rdArticle["SecondTitle"]);
                    txtShortTitle.Text = Convert.ToString(rdArticle["ShortTitle"]);
                    txtTitle.Text = Convert.ToString(rdArticle["Title"]);

                    // DropDownList.SelectedValue throws for a value not in its list, which lands
                    // in the handler below and hides the save button.
                    ddlArticleClass.Value = Convert.ToString(rdArticle["ClassID"]);
                    ddlNeedPower.SelectedValue = Convert.ToString(rdArticle["NeedPower"]);
                    ddlPageSplitType.SelectedValue = Convert.ToString(rdArticle["PageSplitType"]);
                    ddlRank.SelectedValue = Convert.ToString(rdArticle["ArticleRank"]);
                    ddlShortType.SelectedValue = Convert.ToString(rdArticle["ShortType"]);

                    ddlTitleColor.Value = Convert.ToString(rdArticle["TitleColor"]);
                    ddlTitleFontFace.Value = Convert.ToString(rdArticle["TitleFontFace"]);

					// External articles get an editable path box and a hidden content row,
					// matching the onclick toggle set in Page_Load.
					if (Convert.ToBoolean(rdArticle["IsExternal"]))
					{
                        ckbIsExternal.Checked = true;
						txtHtmlPath.Enabled = true;
                        trContent.Style[HtmlTextWriterStyle.Display] = "none";
					}

                    // Nonzero numbers read as true; a null column makes Convert.ToBoolean throw
                    // and ends in the handler below.
                    ckbIsChecked.Checked = Convert.ToBoolean(rdArticle["isChecked"]);
                    ckbIsCommend.Checked = Convert.ToBoolean(rdArticle["isCommend"]);
                    ckbIsHot.Checked = Convert.ToBoolean(rdArticle["IsHot"]);
                    ckbIsTop.Checked = Convert.ToBoolean(rdArticle["IsTop"]);
                    // The date control receives the stored add time in string form.
                    jdsAddTime.Value = Convert.ToString(rdArticle["AddTime"]);
                    spnAdder.Text = Convert.ToString(rdArticle["Adder"]);
				}
			}
			catch(Exception errMsg)
			{
				ShowResult("在初始化" + ChannelName + "编辑表单时出现异常：<span>" + errMsg.Message + "</span>", EnumLogType.ErrorMsg);
				// Hiding save keeps a partly filled form from being written back over the record.
				btnSaveArticle.Visible = false;
			}
		}

		/// <summary>
		/// 保存按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnSaveArticle_Click(object sender, EventArgs e)
		{
			// A JcHtmlException means the data was already saved and only generation failed; other
			// exceptions get the general message.
			try
			{
				//定义当前数据的ID号，默认为0，表示数据库中没有这条记录，是新的
				int iID = 0;
				
				//检查是否传入了文章ID号，如果传入了则表示是修改，否则表示新增
				if (Request.QueryString["ArticleID"]!=null)
				{
					// With ArticleID present this is an edit; otherwise iID stays 0 and the record
					// is inserted.
					iID = Convert.ToInt32(Request.QueryString["ArticleID"]);
				}

				//实例化要保存的文章记录
				JcArticleRecord rdSave = new JcArticleRecord(iID);

				//载入记录
				rdSave.FillTable();
                // Edits check permission against the ClassID already stored, so it must come after
                // FillTable and before the dropdown value replaces ClassID.
                if (iID != 0 && !CanManageClass(rdSave["ClassID"]))
                {
                    // Returning here leaves the record untouched.
                    ShowResult("您没有修改该" + ChannelName + "的权限", EnumResult.iconError);
                    return;
                }

                //编辑内容存储
                rdSave["Content"] = txtContent.Value;

                //填充文章记录
                rdSave["Description"] = txtDescription.Text;
                // Text box values are assigned as strings, and the record layer handles conversion
                // to the column types.
                rdSave["Hits"] = txtHits.Text;
                rdSave["HtmlPath"] = txtHtmlPath.Text;
                rdSave["Keywords"] = txtKeyword.Text;

                rdSave["Author"] = txtAuthor.Text;
                rdSave["Comefrom"] = txtComefrom.Text;
                rdSave["MiniPicture"] = txtMiniPicture.Text;
                rdSave["NeedMoney"] = txtNeedMoney.Text;
                rdSave["PageSize"] = txtPageSize.Text;

                rdSave["SecondTitle"] = txtSecondTitle.Text;
                rdSave["ShortTitle"] = txtShortTitle.Text;
                rdSave["Title"] = txtTitle.Text;
                rdSave["ClassID"] = ddlArticleClass.Value;
                rdSave["NeedPower"] = ddlNeedPower.SelectedValue;
                rdSave["PageSplitType"] = ddlPageSplitType.SelectedValue;
                rdSave["ArticleRank"] = ddlRank.SelectedValue;
                rdSave["ShortType"] = ddlShortType.SelectedValue;

                rdSave["TitleColor"] = ddlTitleColor.Value;
                rdSave["TitleFontFace"] = ddlTitleFontFace.Value;

                rdSave["AddTime"] = jdsAddTime.Value;

                // Each checkbox is stored as 1 or 0.
                rdSave["isExternal"] = (ckbIsExternal.Checked ? 1 : 0);
                rdSave["IsChecked"] = (ckbIsChecked.Checked ? 1 : 0);
                rdSave["IsCommend"] = (ckbIsCommend.Checked ? 1 : 0);
                rdSave["IsHot"] = (ckbIsHot.Checked ? 1 : 0);
                rdSave["IsTop"] = (ckbIsTop.Checked ? 1 : 0);

                // The channel always comes from the page, not from the form.
                rdSave["ChannelID"] = ChannelID;

                // One generator serves every HTML option chosen below.
                JcArticleHtml ch = new JcArticleHtml();

				//判断iID，如果iID>0，表示是修改记录，否则表示新增一条记录
				if (iID != 0)
				{
					//保存记录,再按保存后的内容生成HTML
					rdSave.Update();

                    // The three generation options are independent, so any mix of article, list
                    // and channel index pages can be rebuilt.
                    if (ckbIsMakeHtml.Checked)
                    {
                        ch.MakeView(iID);
                    }
                    if (ckbIsMakeListHtml.Checked)
                    {
                        ch.MakeList(ChannelID, false);
                        // The class list is rebuilt for the class now chosen in the dropdown.
                        ch.MakeClassList(ChannelID, Convert.ToInt32(ddlArticleClass.Value));
                    }
                    if (ckbIsMakeChannelIndex.Checked)
                    {
                        ch.MakeChannelIndex(ChannelID);
                    }

					
					// After an edit the form panel stays open.
					ShowResult("修改" + ChannelName + "<span>[" + txtShortTitle.Text + "]</span>成功",EnumResult.iconSucceed);

				}
				else
				{
                    rdSave["ChannelID"] = ChannelID;
                    // Adder is set only on insert, so editing never changes who added an article.
                    rdSave["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;

                    //添加操作，需显示标签及类
                    rdSave.Insert();

                    if (ckbIsMakeHtml.Checked)
                    {
                        // The new ID comes from GetLastRecordID for JT_Article, so this must
                        // follow Insert.
                        ch.MakeView(JcRecord.GetLastRecordID("JT_Article"));
                    }

                    if (ckbIsMakeListHtml.Checked)
                    {
                        ch.MakeList(ChannelID, false);
                        ch.MakeClassList(ChannelID, Convert.ToInt32(ddlArticleClass.Value));
                    }
                    if (ckbIsMakeChannelIndex.Checked)
                    {
                        ch.MakeChannelIndex(ChannelID);
                    }

					//增加记录成功后提示，并且将编辑面板隐藏，刷新数据列表
					ShowResult("添加" + ChannelName + "<span>[" + txtShortTitle.Text + "]</span>成功",EnumResult.iconSucceed);
					// A successful insert switches from the form to the refreshed list.
					InitArticleList(false);
					pnlArticleInfo.Visible = false;
					pnlArticleManage.Visible = true;
				}
			}
            catch (JcHtmlException exHtml)
            {
                // Must precede the general catch; by this point the record is already stored.
                ShowResult("保存" + ChannelName + "数据成功,但生成HTML页面失败,异常:" + exHtml.Message, EnumResult.iconError);
            }
			catch(Exception errMsg)
			{
                // The general handler reports any other failure, including one raised by the
                // record layer before anything was written.
                ShowResult("在保存" + ChannelName + "数据时出现异常：<span>" + errMsg.Message + "</span>", EnumResult.iconError);
			}

		}

		/// <summary>
		/// 按钮：审核文章
		/// </summary>
		/// <param name="iID"></param>
		/// <param name="iStatus"></param>
		[Ajax.AjaxMethod(Ajax.HttpSessionStateRequirement.Read)]
		public void CheckArticle(int iID, int iStatus)
		{
			// Ajax calls skip Page_Load's check, so this one verifies channel power itself and
			// returns silently on failure.
			if (JcMemberRecord.CheckAdminChannelPower(ChannelID) != JcMemberLoginInfo.LoginStatus.Success) return;
			try
			{
                string sClassID = "";
                string sAdminClassManage = "";

                // Only audit-power admins are scoped, to their audit classes; everyone else passes
                // an empty scope.
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.AuditPower)
                {
                    sAdminClassManage = ChannelClassAdminPower.AdminClassAudit;
                }

				// Any status outside 0..1 becomes 0, so -1 or 5 marks the article unchecked.
				if(iStatus < 0 || iStatus > 1) 
				{
					iStatus = 0;
				}
                // The single ID goes in as a string, the same form the batch handler uses for its
                // list.
                JcArticleRSet.SetArticleStatus(iID.ToString(), JcArticleRSet.ArticleStatus.isChecked, iStatus, sClassID, sAdminClassManage);
			}
			catch(Exception errMsg)
			{
                // The message names the logged-in member's ID.
                ShowResult(JcMemberRecord.GetLoginInfo().MemberID + "审核文章时出现异常:" + errMsg.Message, EnumResult.iconError);
			}
		}

		/// <summary>
		/// 批量操作按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void btnBatchManage_Click(object sender, System.EventArgs e)
		{
			//表单的值存取
            string sIDList = "0";
			// Without a usable IDList the operations receive "0".
			if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
			{
                ArrayList alID = new ArrayList();
                // Each item is trimmed and parsed, and non-integers are dropped: "3, 7,x,12"
                // becomes "3,7,12".
                foreach (string sItem in Request.Form["IDList"].Split(','))
                {
                    int iItemID;
                    if (int.TryParse(sItem.Trim(), out iItemID))
                    {
                        alID.Add(iItemID.ToString());
                    }
                }
                // If no item parsed, sIDList stays "0".
                if (alID.Count > 0)
                {
                    sIDList = String.Join(",", (string[])alID.ToArray(typeof(string)));
                }
			}
			
			try
			{
				//影响条数
				int iRe = 0;

                //权限控制
                string sQClassID = "";
                string sQAdminClass = "";
                // Audit-power admins are scoped to manage classes for the top, hot, recommend and
                // delete operations.
                if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.AuditPower)
                {
                    sQAdminClass = ChannelClassAdminPower.AdminClassManage;
                }

				//检测操作类型
				switch (Request.Form["ddlBatchType"])
				{
					// Checking switches audit-power admins to their audit classes instead.
					case "审核所选":
                        if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.AuditPower)
                        {
                            sQAdminClass = ChannelClassAdminPower.AdminClassAudit;
                        }
						iRe =JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isChecked, 1, sQClassID, sQAdminClass);
						break;
					case "取消审核":
                        // Unchecking uses the same audit-class scope as checking.
                        if (ChannelClassAdminPower.ChannelAdminPower == JcChannelPowerInfo.ChannelAdminPowerOption.AuditPower)
                        {
                            sQAdminClass = ChannelClassAdminPower.AdminClassAudit;
                        }

                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isChecked, 0, sQClassID, sQAdminClass);
						break;

					//为了方便，在加上置顶和热门的批量处理吧！
                    case "置顶所选": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isTop, 1, sQClassID, sQAdminClass);
						break;
                    case "取消置顶": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isTop, 0, sQClassID, sQAdminClass);
						break;
                    case "设为热门": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isHot, 1, sQClassID, sQAdminClass);
						break;
                    case "取消热门": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isHot, 0, sQClassID, sQAdminClass);
						break;
                    case "推荐所选": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isCommend, 1, sQClassID, sQAdminClass);
						break;
                    case "取消推荐": 
                        iRe = JcArticleRSet.SetArticleStatus(sIDList, JcArticleRSet.ArticleStatus.isCommend, 0, sQClassID, sQAdminClass);
						break;
                    case "批量删除":
                        // Deletion takes the same ID list and scope as the flag changes.
                        iRe = JcArticleRSet.DeleteArtilce(sIDList, sQClassID, sQAdminClass);
                        break;
                    // Unmatched text leaves iRe at 0, so the failure message follows.
                    default:
						break;
					
				}
				
				//判断影响条数，大于零则表示执行成功了
				if (iRe > 0)
					ShowResult("成功" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + sIDList + "]</span>的文章，共计<span>[" + iRe + "]</span>条",EnumResult.iconInformation);
				else
					ShowResult(HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + sIDList + "]</span>的文章失败，选定的文章已经被删除");
				
				//重新载入文章列表
				InitArticleList(false);
			}
			catch(Exception errMsg)
			{
				// The posted operation text is HTML-encoded before it appears in the message.
				ShowResult("执行文章批量[" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "]管理过程中出现错误：<span>" + errMsg .Message + "</span>", EnumResult.iconError);
			}
		}

        /// <summary>
        /// Regenerates list HTML for channel ID 28 with the second argument true, whatever
        /// ChannelID the page is on.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            JcArticleHtml jcAMaker = new JcArticleHtml();
            jcAMaker.MakeList(28, true);
        }

        /// <summary>
        /// Passes 0 as the first argument along with the page's channel and the article ID.
        /// </summary>
        protected string GetDynamicViewPath(int iID)
        {
            return JcChannelProvider.Current.GetChannelDynamicViewPath(0, ChannelID, iID);
        }

        /// <summary>
        /// The static path also depends on the article's add time.
        /// </summary>
        protected string GetStaticViewPath(int iID, DateTime tAddTime)
        {
            return JcChannelProvider.Current.GetChannelStaticViewPath(ChannelID, iID, tAddTime);
        }


        /// <summary>
        /// Header, footer and separator rows are skipped; only item and alternating rows get a
        /// link.
        /// </summary>
        protected void dlArticleList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string sLinkFormat = "<a href=\"{0}\" target=\"_blank\">{1}</a>";
                Literal ltlLink = e.Item.FindControl("ltlLink") as Literal;

                // Channel info is read for every row; if it is null, the static path is used.
                int iChannelHtml = 1;
                JcChannelInfo ciStatic = JcChannelProvider.Current.GetChannelInfo(ChannelID);
                if (ciStatic != null)
                {
                    iChannelHtml = ciStatic.IsCreateHtml;
                }

                string sViewPath = "";
                // A value other than 0 or 1 leaves the link's href empty.
                switch (iChannelHtml)
                {
                    case 0: sViewPath = GetDynamicViewPath(Convert.ToInt32(DataBinder.Eval(e.Item.DataItem, "ID")));
                        break;
                    case 1: sViewPath = GetStaticViewPath(Convert.ToInt32(DataBinder.Eval(e.Item.DataItem, "ID")), Convert.ToDateTime(DataBinder.Eval(e.Item.DataItem, "AddTime")));
                        break;
                }
                // The title goes through JcString.Left with 16 before it becomes the link text.
                ltlLink.Text = String.Format(sLinkFormat, sViewPath, JcString.Left(Convert.ToString(DataBinder.Eval(e.Item.DataItem, "Title")),16));


            }
        }

	}
}
