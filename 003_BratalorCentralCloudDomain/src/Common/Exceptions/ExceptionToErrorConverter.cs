using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Exceptions
{
    /// <summary>
    /// Turns exceptions into ErrorModel for storing on the record that failed.
    /// </summary>
    public static class ExceptionToErrorConverter
    {
        /// <summary>
        /// With logMessage, the exception is also written to the trace log.
        /// </summary>
        public static ErrorModel Convert(Exception exception, bool logMessage = false)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            if (logMessage)
            {
                Trace.TraceError(exception.ToString());
            }

            return new ErrorModel
            {
                Message = exception.Message,
                Type = exception.GetType().FullName,
                Data = GetData(exception.Data),
                StackTrace = exception.StackTrace,
                InnerException = exception.InnerException?.ToString(),
            };
        }

        /// <summary>
        /// Keeps only entries whose key is a string; null when nothing is left.
        /// </summary>
        private static IDictionary<string, object> GetData(IDictionary exceptionData)
        {
            if (exceptionData == null || exceptionData.Count == 0)
            {
                return null;
            }

            var result = new Dictionary<string, object>();
            foreach (object key in exceptionData.Keys)
            {
                if (key is string name)
                {
                    result.Add(name, exceptionData[key]);
                }
            }

            return result.Count == 0 ? null : result;
        }
    }
}
