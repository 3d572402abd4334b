/*
 * The stored form of a failure, as ExceptionToErrorConverter fills it: required message and full
 * type name, stack trace and inner exception as text, and only the string-keyed exception data.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class ErrorModel
    {
        [Required]
        public string Message { get; set; }

        [Required]
        public string Type { get; set; }

        public string StackTrace { get; set; }

        public string InnerException { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
