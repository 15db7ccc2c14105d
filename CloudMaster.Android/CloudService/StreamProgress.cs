/*
 * Wraps a stream and reports each read to a ServiceCallBack as {offset, size}. The size is taken
 * from the wrapped stream's Length at construction, so the source must support Length. Disposing
 * this wrapper also disposes the wrapped stream.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace CloudMaster.Droid.CloudService
{
    public class StreamProgress : MemoryStream
    {
        private ServiceCallBack callBack;
        private long OffSet;
        private long Size;
        Stream s;
        protected override void Dispose(bool disposing)
        {
            s.Dispose();
            base.Dispose(disposing);
        }
        public StreamProgress(Stream stream,ServiceCallBack service)
        {
            callBack = service;
            Size = stream.Length;
            s= stream;
        }
        public override long Length => Size;
        /// <summary>
        /// Setting Position seeks the wrapped stream too and restarts the count from that value.
        /// </summary>
        public override long Position { get => OffSet; set => OffSet = s.Position = value; }
        public override int ReadByte()
        {
            int h = s.ReadByte();
          
            callBack.OnProgressChanged(null, new long[] { ++OffSet, Size });
            return h;
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            var h = s.Read(buffer,offset,count);
            OffSet += h;
            callBack.OnProgressChanged(null, new long[] { OffSet, Size });
            return h;
        }
    }
}
