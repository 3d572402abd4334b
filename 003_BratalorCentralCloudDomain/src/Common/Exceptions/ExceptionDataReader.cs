using System.Collections;

namespace Bratalor.Central.Cloud.Domain.Common.Exceptions
{
    /// <summary>
    /// Reads the tags that ExceptionDataHelper.AddToData put on an exception.
    /// </summary>
    public class ExceptionDataReader
    {
        private readonly IDictionary data;

        public ExceptionDataReader(IDictionary data)
        {
            this.data = data;
        }

        /// <summary>
        /// The "Error" tag, or null when the exception carries none.
        /// </summary>
        public string GetErrorName()
        {
            return data != null && data.Contains("Error") ? data["Error"]?.ToString() : null;
        }
    }
}
