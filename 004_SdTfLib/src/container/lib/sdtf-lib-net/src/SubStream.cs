/*
 * Exposes a read-only window of length bytes that starts at offset inside a readable, seekable
 * base stream. It tracks its own position relative to the window start. Before each read it
 * re-seeks the base stream to offset + position, so another user moving the base stream in between
 * does not shift the window. Reads are cut off at the window end, and seeks are clamped into [0,
 * length]. The window owns the base stream: disposing it disposes the base stream and clears the
 * reference, and that cleared reference is what marks the object as disposed.
 */
using System;
using System.IO;

namespace ElviDex.Public.SdDtf
{
    internal class SubStream : Stream
    {
        private System.IO.Stream baseStream;
        private readonly long length;
        private readonly long offset;

        private long position;

        public SubStream(System.IO.Stream baseStream, long offset, long length)
        {
            if (baseStream == null)
                throw new ArgumentNullException("baseStream");
            if (!baseStream.CanRead)
                throw new ArgumentException("can't read base stream");
            if (!baseStream.CanSeek)
                throw new ArgumentException("can't seek base stream");

            this.baseStream = baseStream;
            this.length = length;
            this.offset = offset;

            // Moves the base stream to the window start so that it matches the initial position of
            // 0.
            baseStream.Seek(offset, SeekOrigin.Begin);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();

            // Seek(0, Current) re-syncs the base stream to offset + position before reading.
            if (this.CanSeek)
                Seek(0, SeekOrigin.Current);

            // Example with length 100, position 90 and count 32: remaining is 10, so at most 10
            // bytes are requested. Once position reaches length, the method returns 0 to signal
            // end of stream.
            var remaining = (length - position);
            if (remaining <= 0)
                return 0;

            // The cast is lossless because remaining is smaller than count, which is an int.
            if (remaining < count)
                count = (int)remaining;
            var read = baseStream.Read(buffer, offset, count);
            // Position advances by the bytes actually read, which can be fewer than requested.
            position += read;

            return read;
        }

        private void CheckDisposed()
        {
            // A null base stream is the disposed marker that Dispose sets.
            if (this.baseStream == null)
                throw new ObjectDisposedException(GetType().Name);
        }

        public override long Length
        {
            get { CheckDisposed(); return length; }
        }

        public override bool CanRead
        {
            get { CheckDisposed(); return true; }
        }

        public override bool CanWrite
        {
            get { CheckDisposed(); return false; }
        }
        public override bool CanSeek
        {
            get { CheckDisposed(); return baseStream.CanSeek; }
        }
        public override long Position
        {
            get { CheckDisposed(); return position; }
            set
            {
                // Setting the position goes through Seek, so out-of-range values are clamped
                // rather than rejected.
                if (!CanSeek)
                    throw new NotSupportedException();
                Seek(value, SeekOrigin.Begin);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // CanSeek calls CheckDisposed, so seeking after disposal throws
            // ObjectDisposedException.
            if (!CanSeek)
                throw new NotSupportedException();

            // With length 100, Seek(-5, End) gives 95. Seek(20, Current) at position 90 gives 110,
            // which is clamped to 100. Seek(-3, Begin) is clamped to 0.
            long newPosition = 0;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;

                case SeekOrigin.Current:
                    newPosition = this.position + offset;
                    break;

                case SeekOrigin.End:
                    newPosition = this.length + offset;
                    break;
            }

            if (newPosition < 0)
                newPosition = 0;
            else if (newPosition > length)
                newPosition = length;

            position = newPosition;
            // Converts the base stream's absolute position back to a window-relative one.
            return baseStream.Seek(this.offset + position, SeekOrigin.Begin) - this.offset; ;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Flush()
        {
            CheckDisposed();
            baseStream.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && baseStream != null)
            {
                // try/catch to avoid exceptions like 
                // "Safe handle has been closed" when disposing 
                // the encapsulated stream
                try
                { baseStream.Dispose(); }
                catch { }
                // Clearing the reference makes later member calls throw ObjectDisposedException
                // and makes a second Dispose do nothing.
                baseStream = null;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
