/*
 * Frames strings on a stream. WriteString sends a 4-byte BitConverter length in machine byte
 * order, then the UTF-16 little-endian bytes, and flushes. ReadString reads that length, then
 * exactly that many bytes through ReadBytes, which loops because one Read may return fewer bytes
 * than asked for.
 */
using System;
using System.IO;
using System.Text;

namespace SACService
{
    /// <summary>
    /// Strings over a pipe stream: a 4-byte length, then the UTF-16 bytes.
    /// </summary>
    public class StreamString
    {
        private Stream ioStream;
        private UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            int len = BitConverter.ToInt32(ReadBytes(4), 0);
            return streamEncoding.GetString(ReadBytes(len));
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);

            ioStream.Write(BitConverter.GetBytes(outBuffer.Length), 0, 4);
            ioStream.Write(outBuffer, 0, outBuffer.Length);
            ioStream.Flush();

            // Counts the prefix too: "ab" encodes to 4 bytes, so 8 is returned.
            return outBuffer.Length + 4;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] inBuffer = new byte[count];
            int offset = 0;

            while (offset < count)
            {
                int read = ioStream.Read(inBuffer, offset, count - offset);
                // A zero return means the stream ended mid-message, so a short message throws
                // instead of coming back with a partly zeroed buffer.
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
            }

            return inBuffer;
        }
    }
}
