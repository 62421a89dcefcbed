/*
 * A record set of member jobs, each row joined with its job name and class from JT_Job.
 */
using System;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Member
{
    public class JcMemberJobRSet : JcRSet
    {
        public JcMemberJobRSet()
        {
            JTableName = "(SELECT m.*, n.JobName, n.ClassID FROM JT_MemberJob AS m INNER JOIN JT_Job AS n ON m.JobID = n.ID)";
        }
        public void LoadByMemberID(string sMemberID)
        {
            // A null account becomes an empty one; the newest rows come first, with ties broken by
            // descending ID.
            LoadWith(" MemberID='" + (sMemberID ?? "").Replace("'", "''") + "'", "addTime desc,id desc");
        }
    }
}
