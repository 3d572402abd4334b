using System;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// The error an import or process stopped on, kept on its aggregate with the same fields as
    /// ErrorModel.
    /// </summary>
    public class ErrorValueObject
    {
        private ErrorValueObject()
        {
        }

        public ErrorValueObject(ErrorModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            Message = model.Message;
            Type = model.Type;
            StackTrace = model.StackTrace;
            InnerException = model.InnerException;
            Data = model.Data;
        }

        public string Message { get; private set; }

        public string Type { get; private set; }

        public string StackTrace { get; private set; }

        public string InnerException { get; private set; }

        public IDictionary<string, object> Data { get; private set; }
    }
}
