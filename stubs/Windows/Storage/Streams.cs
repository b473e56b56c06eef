// Stands in for Windows.Storage.Streams (WinRT): an in-memory random access stream, DataWriter and IBuffer.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    internal sealed class Buffer : IBuffer
    {
        internal readonly byte[] Data;
        internal Buffer(byte[] data) { Data = data; }
        public uint Length => (uint)Data.Length;
    }

    public interface IOutputStream : IDisposable { }

    public interface IRandomAccessStream : IOutputStream
    {
        void Seek(ulong position);
    }

    public sealed class InMemoryRandomAccessStream : IRandomAccessStream
    {
        internal readonly MemoryStream Stream = new MemoryStream();
        public void Seek(ulong position) => Stream.Position = (long)position;
        public void Dispose() { }
    }

    public sealed class DataWriter : IDisposable
    {
        private readonly InMemoryRandomAccessStream _stream;
        private readonly MemoryStream _pending = new MemoryStream();

        public DataWriter(IOutputStream outputStream) { _stream = (InMemoryRandomAccessStream)outputStream; }

        public void WriteBytes(byte[] value) => _pending.Write(value, 0, value.Length);

        // Commits the buffered bytes to the stream at its position; done when it returns.
        public IAsyncOperation<uint> StoreAsync()
        {
            var length = (uint)_pending.Length;
            _pending.WriteTo(_stream.Stream);
            _pending.SetLength(0);
            return Task.FromResult(length).AsAsyncOperation();
        }

        /// <summary>
        /// This leaves the stream open. The WinRT DataWriter closes its stream on Dispose unless
        /// DetachStream was called first.
        /// </summary>
        public void Dispose() { }
    }
}
