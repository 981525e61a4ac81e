// Stand-in for the stream (UCOMIStream) that a frame hands to the DTM's export and import: the frame's file behind it.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Frame
{
    public class FrameStream : UCOMIStream, IDisposable
    {
        private readonly Stream data;

        public FrameStream(Stream data)
        {
            this.data = data;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = data.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            data.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb);
        }

        /// <summary>
        /// Only cbSize is filled and grfStatFlag is ignored, while IStream's Stat also reports the
        /// storage type and the stream's times.
        /// </summary>
        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG { cbSize = data.Length };
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = data.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize) { data.SetLength(libNewSize); }
        public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Commit(int grfCommitFlags) { data.Flush(); }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Clone(out UCOMIStream ppstm) { throw new NotSupportedException(); }

        public void Dispose()
        {
            data.Dispose();
        }
    }
}
