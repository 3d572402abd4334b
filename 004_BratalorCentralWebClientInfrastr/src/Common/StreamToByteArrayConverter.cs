/*
 * Copies a stream from its current position to the end into a byte array, leaving the source
 * stream undisposed.
 */
using System.IO;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    public static class StreamToByteArrayConverter
    {
        public static byte[] Convert(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
