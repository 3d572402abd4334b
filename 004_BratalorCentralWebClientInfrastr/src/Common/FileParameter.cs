using System.IO;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    /// <summary>
    /// A file to upload: its content, name and content type.
    /// </summary>
    public class FileParameter
    {
        public FileParameter(Stream data, string fileName, string contentType)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        public Stream Data { get; }

        public string FileName { get; }

        public string ContentType { get; }
    }
}
