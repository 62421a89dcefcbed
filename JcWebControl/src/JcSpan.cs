using System.Web.UI.WebControls;

namespace Just.WebControls
{
    /// <summary>
    /// 文本标签,呈现为&lt;span&gt;,Text可含HTML
    /// </summary>
    public class JcSpan : Label
    {
    }
}
