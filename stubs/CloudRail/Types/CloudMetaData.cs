// Stand-in for CloudRail's Com.Cloudrail.SI SDK: each service is a folder under CLOUDRAIL_STUB_ROOT.
namespace Com.Cloudrail.SI.Types
{
    public class CloudMetaData
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public bool Folder { get; set; }
    }
}
