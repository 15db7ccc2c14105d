/*
 * Wraps a source stream so every read reports progress to a ServiceCallBack as {bytes read so far,
 * total}. The total is the size passed in, not the wrapped stream's own length.
 */
using System;
using System.IO;

namespace CloudMaster.Droid.CloudService
{
    public class  DownLoadFileProgress : MemoryStream
    {
        public Stream stream;
        ServiceCallBack srvc;
        long fs, c;
        public DownLoadFileProgress(Stream s, ServiceCallBack service,long downloadFileSize)
        {
            stream = s;
            srvc = service;
            fs = downloadFileSize;
        }
        public override long Length => fs;
        public override long Position { get => c; set => c = stream.Position = value; }
        public override int Read(byte[] buffer, int offset, int count)
        {
            int h = stream.Read(buffer, offset, count);
            // Reads of 400 and then 600 bytes against a 1000-byte total report {400,1000} and then
            // {1000,1000}.
            c += h;
            srvc.OnProgressChanged(EventArgs.Empty, new long[] { c, fs });
            return h;
        }
        public override int ReadByte()
        {
            int h = stream.ReadByte();
            if (h >= 0) c++;
            srvc.OnProgressChanged(EventArgs.Empty, new long[] { c, fs });
            return h;
        }
    }
}
