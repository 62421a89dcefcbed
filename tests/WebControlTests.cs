/*
 * Drives the site's custom web controls through the ASP.NET page pipeline without a server. A
 * hosting page takes a given form collection as posted data and keeps its page state in a caller's
 * one-slot array, so a second page sharing that array loads what the first saved, as on a real
 * post back. A render helper draws a single control, optionally under a fake request for
 * /Admin/List.aspx that is cleared afterwards. A form helper records whether its button's click
 * fired, and a small class table feeds the tree tests.
 */
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.WebControls;
using Just.WebControls;
using Just.WebControls.Tree;
using Xunit;

namespace Tests
{
    // The web controls, run through the whole page life cycle in memory.
    public class WebControlTests
    {
        // A page with the given controls and posted form; its page state is kept in State instead of a
        // hidden field, so that a second page can post back to the first.
        class TestPage : Page
        {
            /// <summary>
            /// When null, DeterminePostBackMode returns null, so the page is not a post back and
            /// only renders and saves its state.
            /// </summary>
            readonly NameValueCollection post;
            /// <summary>
            /// Shared with other pages: slot 0 is written on save and read on load.
            /// </summary>
            readonly object[] state;

            public TestPage(NameValueCollection post, object[] state, params Control[] controls)
            {
                this.post = post;
                this.state = state;
                // No __EVENTVALIDATION field is ever posted, so event validation is turned off for
                // these hand-built posts.
                EnableEventValidation = false;
                foreach (Control control in controls) Controls.Add(control);
            }

            // What a server form does: render inside it, and keep the page state.
            public override void VerifyRenderingInServerForm(Control control)
            {
            }

            protected override void OnInit(System.EventArgs e)
            {
                base.OnInit(e);
                // With no server form on the page, this is what makes the page persist its state,
                // so SavePageStateToPersistenceMedium runs and fills state[0].
                RegisterViewStateHandler();
            }

            // The base reads the request's values (here the query string) and so allows the page
            // state to be loaded, as for a real post back; the posted form is the given one.
            protected override NameValueCollection DeterminePostBackMode()
            {
                base.DeterminePostBackMode();
                return post;
            }

            protected override void SavePageStateToPersistenceMedium(object pageState)
            {
                // Each run overwrites the slot, so the next page loads the state of the latest
                // run.
                state[0] = pageState;
            }

            protected override object LoadPageStateFromPersistenceMedium()
            {
                return state[0];
            }

            public string Run()
            {
                StringWriter sw = new StringWriter();
                // A non-empty query when there is a post lets the base post-back check pass; the
                // rendered page is collected in sw.
                ProcessRequest(new HttpContext(new HttpRequest("Form.aspx", "http://localhost/Form.aspx", post == null ? "" : "postback=1"), new HttpResponse(sw)));
                return sw.ToString();
            }
        }

        /// <summary>
        /// A required name box, a mail box checked as an email, and a save button whose click sets
        /// Saved; Html holds the rendered page.
        /// </summary>
        class ResumeForm
        {
            public JcTextBox Name = new JcTextBox { ID = "txtCnName", Must = true, ErrMsg = "<br>您还未输入姓名" };
            public JcTextBox Mail = new JcTextBox { ID = "txtMail", Type = JcTextBox.emTextType.Email, ErrMsg = "邮件格式不对" };
            public JcButton Save = new JcButton { ID = "btnModify", Text = "保存" };
            public bool Saved;
            public string Html;

            public ResumeForm Post(string sName, string sMail, Control container = null)
            {
                // The handler is added on each call; each form in the tests posts once.
                Save.Click += delegate { Saved = true; };
                // Posting the button's name with its text is how the page raises its click, once
                // validation passes.
                NameValueCollection post = new NameValueCollection { { "txtCnName", sName }, { "txtMail", sMail }, { "btnModify", "保存" } };
                if (container == null)
                {
                    Html = new TestPage(post, new object[1], Name, Mail, Save).Run();
                }
                else
                {
                    // Only the name box goes into the container, so the container's visibility
                    // decides whether that box is checked; the mail box stays at the top level.
                    container.Controls.Add(Name);
                    Html = new TestPage(post, new object[1], container, Mail, Save).Run();
                }
                return this;
            }
        }

        [Fact]
        public void TextBoxRefusesAnEmptyRequiredFieldAndAMalformedMailBeforeTheClick()
        {
            // Both checks fail here: the name is empty and "a@b" is not accepted as a mail, so the
            // click never runs.
            ResumeForm form = new ResumeForm().Post("", "a@b");
            Assert.False(form.Saved);
            Assert.Contains("<br>您还未输入姓名</span>", form.Html);
            Assert.Contains("邮件格式不对</span>", form.Html);
            Assert.Contains("required=\"required\"", form.Html);

            // A mail with a multi-part domain passes; with no error the page has no closing span
            // at all.
            form = new ResumeForm().Post("张三", "zhang.san@example.com.cn");
            Assert.True(form.Saved);
            Assert.DoesNotContain("</span>", form.Html);
        }

        [Fact]
        public void TextBoxInAHiddenPanelOrForAButtonOfAnotherGroupIsNotChecked()
        {
            // The empty name sits in an invisible panel and the empty mail is not required, so
            // nothing blocks the click.
            Assert.True(new ResumeForm().Post("", "", new Panel { Visible = false }).Saved);

            ResumeForm form = new ResumeForm();
            // The text boxes keep the default group, so a button in the group "None" skips their
            // checks and renders formnovalidate.
            form.Save.ValidationGroup = "None";
            Assert.True(form.Post("", "").Saved);
            Assert.Contains("formnovalidate", form.Html);
        }

        // Renders a control; given a query, under a request for /Admin/List.aspx, which the kernel's
        // controls read through HttpContext.Current.
        static string Render(Control control, string sQuery = null)
        {
            // An empty query still sets up the request; null renders with no context at all.
            if (sQuery != null)
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/Admin/List.aspx", sQuery), new HttpResponse(new StringWriter()));
            try
            {
                StringWriter sw = new StringWriter();
                control.RenderControl(new HtmlTextWriter(sw));
                return sw.ToString();
            }
            finally
            {
                // Cleared in every case, so no test leaves a request behind for the next one.
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void PageButtonLinksLeadToTheNeighbouringFirstAndLastPages()
        {
            // For page 3 of 10 the links go to 1, 2, 4 and 10; LinkPath already has a query, so
            // "&page=" is appended.
            JcCmsPageButton pb = new JcCmsPageButton { Page = 3, PageCount = 10, LinkPath = "Admin_Article.aspx?type=manage&ChannelID=1" };
            string html = Render(pb, "");
            Assert.Contains("<a href=\"Admin_Article.aspx?type=manage&ChannelID=1&page=1\" title=\"首页\">首页</a>", html);
            Assert.Contains("<a href=\"Admin_Article.aspx?type=manage&ChannelID=1&page=2\" title=\"上一页\">", html);
            Assert.Contains("<a href=\"Admin_Article.aspx?type=manage&ChannelID=1&page=4\" title=\"下一页\">", html);
            Assert.Contains("<a href=\"Admin_Article.aspx?type=manage&ChannelID=1&page=10\" title=\"末页\">", html);
            Assert.Contains("<span style=\"color:red;\">3</span>", html);
            Assert.Contains("页次：3/10页", html);
        }

        [Fact]
        public void PageButtonWithoutLinkPathKeepsTheQueryButReplacesThePage()
        {
            // Without LinkPath the current path and query are reused, and "Page=3" gives way to
            // the next page, written "page=4".
            string html = Render(new JcCmsPageButton { Page = 3, PageCount = 4 }, "type=manage&Page=3");
            Assert.Contains("href=\"/Admin/List.aspx?type=manage&page=4\"", html);
        }

        /// <summary>
        /// Reports page 2 of 5 with the link "?ClassID=7" and renders nothing.
        /// </summary>
        class PagedList : WebControl, IPageButton
        {
            public int GetCurrPage() { return 2; }
            public int GetPageCount() { return 5; }
            public string GetLinkPath() { return "?ClassID=7"; }
            protected override void Render(HtmlTextWriter writer) { }
        }

        [Fact]
        public void PageButtonTakesItsPagesFromTheListItNames()
        {
            // Both controls share the item as their naming container, where the id "list" is
            // looked up; the next page from 2 is 3.
            RepeaterItem item = new RepeaterItem(0, ListItemType.Item);
            item.Controls.Add(new PagedList { ID = "list" });
            item.Controls.Add(new JcCmsPageButton { ListControlID = "list" });
            string html = Render(item, "");
            Assert.Contains("href=\"?ClassID=7&page=3\"", html);
            Assert.Contains("页次：2/5页", html);
        }

        // Class rows as JcClassRSet loads them: 1 > 2 > 3, and 4 > 5.
        static DataSet Classes()
        {
            // Rows are out of tree order (5 before 3, roots apart), so the drawn order must come
            // from ParentID, not from row order.
            DataTable t = new DataTable("JT_Class");
            t.Columns.Add("ID", typeof(int));
            t.Columns.Add("ParentID", typeof(int));
            t.Columns.Add("Title", typeof(string));
            t.Rows.Add(1, 0, "新闻");
            t.Rows.Add(4, 0, "体育");
            t.Rows.Add(2, 1, "国内");
            t.Rows.Add(5, 4, "足球");
            t.Rows.Add(3, 2, "北京");
            DataSet ds = new DataSet();
            ds.Tables.Add(t);
            return ds;
        }

        [Fact]
        public void TreeSelectIndentsChildrenUnderTheirParentAndLeavesOutTheExceptedBranch()
        {
            // Value "4" selects 体育, the default option comes first, and each level adds three
            // &nbsp; before └.
            JcTree tree = new JcTree { ID = "treeEditClass", DataSource = Classes(), Value = "4", DefaultText = "作为一级栏目", DefaultValue = "0" };
            Assert.Equal("<select name=\"treeEditClass\" id=\"treeEditClass\"><option value=\"0\">作为一级栏目</option>"
                + "<option value=\"1\">新闻</option><option value=\"2\">&nbsp;&nbsp;&nbsp;└ 国内</option>"
                + "<option value=\"3\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;└ 北京</option>"
                + "<option value=\"4\" selected=\"selected\">体育</option><option value=\"5\">&nbsp;&nbsp;&nbsp;└ 足球</option></select>", Render(tree));

            // Excepting 2 drops it together with its child 3, but keeps its parent 1.
            tree.ExceptID = 2;
            string html = Render(tree);
            Assert.DoesNotContain("国内", html);
            Assert.DoesNotContain("北京", html);
            Assert.Contains("新闻", html);
        }

        [Fact]
        public void TreeCheckBoxesNestAndPostTheTickedIdsUnderTheNameTheCallersRead()
        {
            // Value is a comma list; each box is named ID plus "_NodeValue", with the id made of
            // ID, "_" and the row's ID.
            JcTree tree = new JcTree { ID = "ClassAdminViewPower_1", TreeMode = JcTree.emTreeMode.checkBox, DataSource = Classes(), Value = "1,5" };
            string html = tree.GetTreeHtml();
            Assert.Contains("<li><input type=\"checkbox\" name=\"ClassAdminViewPower_1_NodeValue\" id=\"ClassAdminViewPower_1_1\" value=\"1\" checked=\"checked\" /><label for=\"ClassAdminViewPower_1_1\">新闻</label><ul><li>", html);
            Assert.Contains("北京</label></li></ul></li></ul></li><li>", html);
            Assert.DoesNotContain("value=\"4\" checked", html);

            // A post back with no data source set again: the ticked ids come back, the tree is drawn from the page state.
            object[] state = new object[1];
            // First request: no post, so the tree is drawn from Classes() and its state is saved
            // into the shared array.
            new TestPage(null, state, new JcTree { ID = "t", TreeMode = JcTree.emTreeMode.checkBox, DataSource = Classes() }).Run();
            JcTree posted = new JcTree { ID = "t", TreeMode = JcTree.emTreeMode.checkBox };
            // The post back sets no data source; the boxes come from the loaded state, and the
            // posted "3,5" becomes Value.
            html = new TestPage(new NameValueCollection { { "t_NodeValue", "3,5" } }, state, posted).Run();
            Assert.Equal("3,5", posted.Value);
            Assert.Contains("value=\"3\" checked=\"checked\" /><label for=\"t_3\">北京", html);

            // A post without t_NodeValue, as when nothing is ticked, clears the preset "3" to an
            // empty string.
            posted = new JcTree { ID = "t", TreeMode = JcTree.emTreeMode.checkBox, Value = "3" };
            new TestPage(new NameValueCollection(), state, posted).Run();
            Assert.Equal("", posted.Value);
        }
    }
}
