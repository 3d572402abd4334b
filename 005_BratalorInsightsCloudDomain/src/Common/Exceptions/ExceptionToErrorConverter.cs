/*
 * Turns an exception into an ErrorModel that can be serialized. Convert copies the message and the
 * full type name, and can also copy the stack trace and the inner exception's full text. GetData
 * keeps only the entries of the exception's Data whose keys are strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Exceptions
{
    public static class ExceptionToErrorConverter
    {
        /// <summary>
        /// Throws ArgumentNullException on null. Passing keepStackTrace false drops both the stack
        /// trace and the inner exception text, so only message, type and data remain.
        /// </summary>
        public static ErrorModel Convert(Exception exception, bool keepStackTrace = true)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            return new ErrorModel
            {
                Message = exception.Message,
                Type = exception.GetType().FullName,
                Data =  GetData(exception.Data),
                StackTrace = keepStackTrace ? exception.StackTrace : null,
                InnerException = keepStackTrace && exception.InnerException != null ? exception.InnerException.ToString() : null,
            };
        }

        /// <summary>
        /// Returns null instead of an empty dictionary when there are no entries or no key is a
        /// string. For example, a Data map holding only an int key yields null, so ErrorModel.Data
        /// stays unset.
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
                if (key != null && key is string)
                {
                    result.Add((string)key, exceptionData[key]);
                }
            }

            if (result.Count == 0)
            {
                return null;
            }

            return result;
        }
    }
}
