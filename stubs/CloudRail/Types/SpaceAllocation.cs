// Stand-in for CloudRail's Com.Cloudrail.SI SDK: each service is a folder under CLOUDRAIL_STUB_ROOT.
namespace Com.Cloudrail.SI.Types
{
    public class SpaceAllocation
    {
        public long Used { get; set; }
        public long Total { get; set; }
    }
}
