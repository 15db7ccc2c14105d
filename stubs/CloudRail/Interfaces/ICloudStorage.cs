// Stand-in for CloudRail's Com.Cloudrail.SI SDK: each service is a folder under CLOUDRAIL_STUB_ROOT.
using System.Collections.Generic;
using System.IO;
using Com.Cloudrail.SI.Interfaces.Basic;
using Com.Cloudrail.SI.Types;

namespace Com.Cloudrail.SI.Interfaces
{
    public interface ICloudStorage : IAuthenticating
    {
        SpaceAllocation Allocation { get; }
        string UserName { get; }
        string UserLogin { get; }
        void Delete(string path);
        string CreateShareLink(string path);
        void Upload(string path, Stream stream, long size, bool overwrite);
        Stream Download(string path);
        IList<CloudMetaData> GetChildren(string path);
    }
}
