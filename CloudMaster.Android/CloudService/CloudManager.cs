using Com.Cloudrail.SI.Interfaces;
using Com.Cloudrail.SI.Services;

namespace CloudMaster.Droid.CloudService
{
    /// <summary>
    /// Process-wide holder of one CloudRail storage object per service code. The array has four
    /// slots, so codes must be 0 to 3.
    /// </summary>
    public class CloudManager
    {
        static CloudManager Instance;
        readonly ICloudStorage[] Services = new ICloudStorage[4];

        public static CloudManager GetInstance()
        {
            return Instance ?? (Instance = new CloudManager());
        }

        /// <summary>
        /// The CloudRail service of a service code: 0 Google Drive, 2 Dropbox, 3 Box.
        /// </summary>
        public ICloudStorage GetService(int s)
        {
            lock (Services)
            {
                if (Services[s] == null)
                    Services[s] = s == 0 ? new GoogleDrive() : s == 2 ? new Dropbox() : (ICloudStorage)new Box();
                return Services[s];
            }
        }

        /// <summary>
        /// Forgets the sign-in of a service: the next use signs in anew.
        /// </summary>
        public void ClearCred(int s)
        {
            lock (Services)
                Services[s] = null;
        }
    }
}
