/*
 * Lets a JcPageButton read the current page, the page count and the link base from a list control.
 */
namespace Just.WebControls
{
    /// <summary>
    /// 可分页的列表:分页按钮通过ListControlID找到它,取当前页、总页数和链接
    /// </summary>
    public interface IPageButton
    {
        int GetCurrPage();
        int GetPageCount();
        string GetLinkPath();
    }
}
