using System;
using System.IO;

namespace CommonUtilities
{
    /// <summary>
    /// Has only static members; the private constructor prevents instances.
    /// </summary>
    public class StreamHelper
    {
        private StreamHelper()
        {
        }

        /// <summary>
        /// Converts a Stream object to a byte array.
        /// Returns an array containing all the bytes in the stream.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Reads all bytes from an input stream and stores them in a byte
        /// array.
        /// Tries to reset the stream position to what it was when the
        /// stream was initially passed into this method.
        /// </para>
        /// <para>
        /// This implementation uses a small buffer (4K bytes) to read the
        /// bytes from the stream.  This buffer is doubled in size if needed.
        /// </para>
        /// </remarks>
        /// <param name="stream">the input stream</param>
        /// <returns>
        /// a byte array containing the bytes read from the stream.
        /// </returns>
        /// <exception cref="System.IO.IOException">
        /// if an IO error occurs, or the stream position is out of bounds.
        /// </exception>
        public static byte[] ReadToEnd(Stream stream)
        {
            long originalPosition = 0;

            // Non-seekable streams throw on Position. The error is swallowed, so reading starts
            // wherever the stream is, and originalPosition stays 0.
            try
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }
            catch
            {

            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                // Each read fills only the unused tail of the buffer, so short reads just loop
                // until Read returns 0.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // When the buffer is full, one byte is probed to tell end-of-stream from more
                    // data. An exactly 4096-byte stream is returned without growing. A 5000-byte
                    // stream grows to 8192 and is trimmed to 5000.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Trims the unused tail. An empty stream yields an empty array.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                // Restoring is best effort. Failures are swallowed for the same non-seekable case
                // as above.
                try
                {
                    stream.Position = originalPosition;
                }
                catch
                {

                }
            }
        }
    }
}
