/*
 * Wraps a source stream so that each read is passed through to it and reports progress. The
 * running count of bytes read and the expected total go to the callback as a two-element array.
 * Writes go to the inherited memory buffer, not the wrapped stream.
 */
using System.IO;
using CloudMaster.OneDrive.ViewControllers;

namespace CloudMaster.OneDrive
{
    public class DownLoadProgress : MemoryStream
    {
        public Stream stream;
        ICallBackService callBack;
        long OffSet, Size;
        public DownLoadProgress(Stream s, long size, ICallBackService service)
        {
            stream = s;
            callBack = service;
            Size = size;
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            int i = stream.Read(buffer, offset, count);
            OffSet += i;
            callBack.OnProgressChanged(new long[] { OffSet, Size });
            return i;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        public override int ReadByte()
        {
            int i = stream.ReadByte();
            // A result of -1 marks the end of the stream, so the count is left unchanged, but
            // progress is still reported.
            if (i != -1)
                OffSet++;
            callBack.OnProgressChanged(new long[] { OffSet, Size });
            return i;
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
        }
    }
}
