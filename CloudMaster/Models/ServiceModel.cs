/*
 * Account state of one cloud service for display: user, sign-in flag, and used and total space.
 */
namespace CloudMaster.Models
{
    public class ServiceModel
    {
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public int ServiceIndex { get; set; }
        public bool IsLogin { get; set; }
        public long Used { get; set; }
        public long Total { get; set; }
    }
}
