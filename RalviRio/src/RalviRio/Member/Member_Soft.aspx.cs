/*
 * Code-behind for a member page whose Page_Load is empty, so the page adds no server-side
 * behaviour of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel.DAL.Member;
using Just.Security;
using Just.CmsKenel.DAL;
using Just.CmsKenel;


namespace RalviRio.Member
{
    public partial class Member_Soft : System.Web.UI.Page
    { 
        protected void Page_Load(object sender, EventArgs e)
        {
             
        }
    }
}
