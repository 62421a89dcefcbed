using System.Web.UI.WebControls;

namespace Just.WebControls
{
    /// <summary>
    /// 呈现为&lt;div&gt;的容器
    /// </summary>
    public class JcDiv : Panel
    {
    }
}
