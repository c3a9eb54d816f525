/*
 * The byte port RtuMaster drives; it treats a zero-byte Read within readTimeout as a timeout.
 */
using System;

namespace Toolkit
{
    public interface IConnection : IDisposable
    {
        int BytesAvailable { get; }
        int Read(byte[] buffer, int offset, int count, int readTimeout);
        void Write(byte[] buffer, int offset, int count);
        void ClearInput();
    }
}
