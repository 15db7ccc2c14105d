// Stand-in for CloudRail's Com.Cloudrail.SI SDK: each service is a folder under CLOUDRAIL_STUB_ROOT.
using System;
using System.Collections.Generic;
using System.IO;
using Com.Cloudrail.SI.Interfaces;
using Com.Cloudrail.SI.Types;

namespace Com.Cloudrail.SI.Services
{
    public abstract class CloudStorage : ICloudStorage
    {
        private readonly string folderName;
        private bool signedIn;

        protected CloudStorage(string folderName)
        {
            this.folderName = folderName;
        }

        public SpaceAllocation Allocation
        {
            get
            {
                string root = Local("/");
                long used = 0;
                foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                {
                    used += new FileInfo(file).Length;
                }
                // Used space is the total size of the files under this service's folder. Total
                // adds the free space of that folder's drive.
                return new SpaceAllocation { Used = used, Total = used + new DriveInfo(root).AvailableFreeSpace };
            }
        }

        public string UserName
        {
            // Gives the local system user, not an account of the service.
            get { SignIn(); return Environment.UserName; }
        }

        public string UserLogin
        {
            get { SignIn(); return Environment.UserName + "@" + folderName.ToLowerInvariant(); }
        }

        public void Delete(string path)
        {
            string local = Local(path);
            if (Directory.Exists(local))
            {
                Directory.Delete(local, true);
            }
            else if (File.Exists(local))
            {
                File.Delete(local);
            }
            else
            {
                throw new FileNotFoundException("Not found: " + path);
            }
        }

        public string CreateShareLink(string path)
        {
            string local = Local(path);
            if (!File.Exists(local) && !Directory.Exists(local))
            {
                throw new FileNotFoundException("Not found: " + path);
            }
            // The link is a file URI to the local copy rather than a public web link from the
            // service.
            return new Uri(local).AbsoluteUri;
        }

        public void Upload(string path, Stream stream, long size, bool overwrite)
        {
            string local = Local(path);
            if (!overwrite && File.Exists(local))
            {
                throw new IOException("Already exists: " + path);
            }
            string temp = local + ".upload";
            try
            {
                using (FileStream output = new FileStream(temp, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[81920];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, n);
                    }
                }
                File.Move(temp, local, true);
            }
            catch
            {
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }
                throw;
            }
        }

        public Stream Download(string path)
        {
            return new FileStream(Local(path), FileMode.Open, FileAccess.Read);
        }

        public IList<CloudMetaData> GetChildren(string path)
        {
            string local = Local(path);
            string prefix = Local("/");
            List<CloudMetaData> children = new List<CloudMetaData>();
            foreach (FileSystemInfo item in new DirectoryInfo(local).EnumerateFileSystemInfos())
            {
                bool folder = item is DirectoryInfo;
                children.Add(new CloudMetaData
                {
                    Name = item.Name,
                    Path = item.FullName.Substring(prefix.Length).Replace(Path.DirectorySeparatorChar, '/'),
                    Size = folder ? 0 : ((FileInfo)item).Length,
                    Folder = folder
                });
            }
            return children;
        }

        public void Logout()
        {
            // Clears a flag that nothing shown reads. No session or token is dropped.
            signedIn = false;
        }

        private void SignIn()
        {
            signedIn = true;
        }

        private string Local(string path)
        {
            SignIn();
            string root = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("CLOUDRAIL_STUB_ROOT") ?? Path.Combine(Path.GetTempPath(), "cloudrail"), folderName));
            Directory.CreateDirectory(root);
            return Path.Combine(root, Path.Combine(path.Split('/', StringSplitOptions.RemoveEmptyEntries)));
        }
    }
}
