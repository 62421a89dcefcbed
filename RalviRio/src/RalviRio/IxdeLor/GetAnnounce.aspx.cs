/*
 * Answers with a JavaScript statement instead of a page. It wraps announcement rows, with Rows set
 * to 5 and rendered through a JustTag row template, in an upward-scrolling marquee and assigns
 * that HTML to the innerHTML of the element with id announceData.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Just.CmsKenel.WebControls;

namespace RalviRio.IxdeLor
{
    public partial class GetAnnounce : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<marquee onmouseover=this.stop() onmouseout=this.start() scrollAmount=1 width=200 height=120 scrollDelay=60 direction=\"up\">");
            JcAnnounceList cmsAnnouncement = new JcAnnounceList();
            cmsAnnouncement.Rows = 5;
            cmsAnnouncement.TemplateHtml = "·<a href=\"http://www.cmsportal.example/AnnounceView/{JustTag:公告ID}.aspx\" target=\"_blank\">{JustTag:公告标题}</a><br><br>";
            sb.Append(cmsAnnouncement.GetListHtml());


            sb.Append("</marquee>");
            // Backslashes are doubled first so the backslashes added by the later replacements are
            // not doubled again. Quotes, CR, LF, U+2028 and U+2029 are escaped because each would
            // end or break the single-quoted JavaScript string literal.
            Response.Write("document.getElementById('announceData').innerHTML = '" + sb.ToString().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029") + "';");
            
        }
    }
}
