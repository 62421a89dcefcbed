using Just.DataBase;

namespace Just.CmsKenel.DAL.Job
{
  /// <summary>
  /// 专业力求工作信息记录集类
  /// </summary>
  public class JcJobRSet : JcRSet
  {
    /// <summary>
    /// 初始化专业力求工作信息记录集类实例
    /// </summary>
    public JcJobRSet()
    {
      // Binds this record set to the JT_JobInfo table.
      JTableName = "JT_JobInfo";
    }
   }
}
