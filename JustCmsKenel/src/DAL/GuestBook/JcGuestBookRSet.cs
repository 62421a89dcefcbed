/*
 * Maps guest book records to the JT_GuestBook table and counts its rows, adding one to the
 * logged-in member's query tally for each count.
 */
using Just.CmsKenel.DAL.Member;
using Just.DataBase;

namespace Just.CmsKenel.DAL.GuestBook
{
  /// <summary>
  /// 留言记录集类
  /// </summary>
  public class JcGuestBookRSet : JcRSet
  {
    /// <summary>
    /// 初始化留言记录集类实例
    /// </summary>
    public JcGuestBookRSet()
    {
      JTableName = "JT_GuestBook";
    }

    /// <summary>
    /// 获取留言记录数
    /// </summary>
    /// <returns></returns>
    public static string GetGuestBookCount()
    {
        //累计查询次数
        JcMemberRecord.GetLoginInfo().Queries += 1;
        return JcDbFactory.ExecuteScalar("select count(*) from JT_GuestBook").ToString();
    }
   }
}
