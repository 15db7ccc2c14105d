// Stand-in for CloudRail's Com.Cloudrail.SI SDK: each service is a folder under CLOUDRAIL_STUB_ROOT.
namespace Com.Cloudrail.SI.Services
{
    public class GoogleDrive : CloudStorage
    {
        public GoogleDrive() : base("GoogleDrive")
        {
        }
    }
}
