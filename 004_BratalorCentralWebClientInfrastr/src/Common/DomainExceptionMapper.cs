/*
 * Turns exceptions from the HTTP clients into domain exceptions. The response body of an
 * ApiException is read as JSON into an ApiExceptionMessageModel, and an exception type is chosen
 * from the type name in that body or else from the status code. An instance of that type is built
 * with the body's message and with the original exception as its inner exception. The server stack
 * trace and any data entries from the body are copied into the new exception's Data. Any other
 * exception is returned as it came in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.WebClient.Infrastructure.Common;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    public class DomainExceptionMapper
    {
        private readonly IEnumerable<string> assemblyNames;

        public DomainExceptionMapper(IEnumerable<string> assemblyNames)
        {
            this.assemblyNames = assemblyNames;
        }

        public Exception Map(Exception ex)
        {
            if (ex is ApiException)
            {
                var apiException = (ApiException)ex;
                var messageModel = GetMessageModel(apiException.Response);

                // Activator calls a constructor taking a string and an Exception, so every type
                // that can be picked here needs one. The message is null when the body was empty
                // or was not valid JSON.
                Exception exception = (Exception)Activator.CreateInstance(
                    GetExceptionType(apiException.StatusCode, messageModel?.Type),
                    new Object[] { messageModel?.Message, ex });

                if (!string.IsNullOrEmpty(messageModel?.StackTrace))
                    exception.Data.Add("ServerStackTrace", messageModel.StackTrace);

                // Exception.Data.Add throws ArgumentException on a duplicate key, e.g. if the
                // body's Data also holds ServerStackTrace.
                AddData(messageModel?.Data, exception);

                return exception;
            }

            return ex;
        }

        private void AddData(IDictionary<string, object> data, Exception exception)
        {
            if (data is null || !data.Any())
                return;

            foreach (var item in data)
                exception.Data.Add(item.Key, item.Value);
        }

        /// <summary>
        /// The body's type name wins over the status code: a 404 whose body names
        /// System.ArgumentException yields ArgumentException. When neither matches, e.g. status 502
        /// with no type, plain Exception is used.
        /// </summary>
        private Type GetExceptionType(int statusCode, string typeName)
        {
            Type exceptionType = null;

            if (!string.IsNullOrEmpty(typeName))
            {
                exceptionType = GetExceptionTypeFromTypeName(typeName);
                if (exceptionType != null)
                    return exceptionType;
            }

            exceptionType = GetExceptionTypeFromStatusCode(statusCode);
            if (exceptionType != null)
                return exceptionType;

            return typeof(Exception);
        }

        private Type GetExceptionTypeFromTypeName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            var frameworkExceptionTypes = new List<Type>();
            frameworkExceptionTypes.Add(typeof(ArgumentException));
            frameworkExceptionTypes.Add(typeof(ObjectAlreadyExistsException));
            frameworkExceptionTypes.Add(typeof(OptimisticConcurrencyException));
            frameworkExceptionTypes.Add(typeof(ObjectNotFoundException));
            frameworkExceptionTypes.Add(typeof(UnauthorizedAccessException));
            frameworkExceptionTypes.Add(typeof(InvalidOperationException));
            frameworkExceptionTypes.Add(typeof(UnsupportedMediaTypeException));
            frameworkExceptionTypes.Add(typeof(Exception));

            // Is the exception in one of our common known types we share with the client?
            foreach (var exceptionType in frameworkExceptionTypes)
            {
                // The name is compared exactly, case included, against each type's
                // namespace-qualified name.
                if (typeName == exceptionType.FullName)
                    return exceptionType;
            }

            // Other names are loaded by assembly-qualified name, e.g. type A.Exceptions.X with
            // configured name A is loaded as A.Exceptions.X, A, where A is the first configured
            // name that prefixes the type name. Type.GetType returns null if the type cannot be
            // found, which sends the caller on to the status code.
            string assemblyName = GetAssemblyNameFromTypeName(typeName);

            return assemblyName == null ? null : Type.GetType($"{typeName}, {assemblyName}");
        }

        private string GetAssemblyNameFromTypeName(string typeName)
        {
            if (assemblyNames == null || !assemblyNames.Any())
                return null;

            if (string.IsNullOrEmpty(typeName))
                return null;

            // Assuming the exceptions follow the convention "Project.Exceptions.*"
            return assemblyNames.FirstOrDefault(a => typeName.StartsWith(a));
        }

        /// <summary>
        /// Status codes not listed return null, so the caller falls back to Exception, just as for
        /// 500.
        /// </summary>
        private Type GetExceptionTypeFromStatusCode(int statusCode)
        {
            switch (statusCode)
            {
                case 400:
                    return typeof(ArgumentException);
                case 409:
                    return typeof(ObjectAlreadyExistsException);
                case 412:
                    return typeof(OptimisticConcurrencyException);
                case 404:
                    return typeof(ObjectNotFoundException);
                case 403:
                    return typeof(UnauthorizedAccessException);
                case 422:
                    return typeof(InvalidOperationException);
                case 415:
                    return typeof(UnsupportedMediaTypeException);
                case 500:
                    // Not handled currently
                    return typeof(Exception);
                default:
                    // Not handled currently
                    return null;
            }
        }

        private ApiExceptionMessageModel GetMessageModel(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;

            // Any deserialization failure, such as a non-JSON error page, yields null, so mapping
            // goes on with the status code alone.
            try
            {
                return System.Text.Json.JsonSerializer.Deserialize<ApiExceptionMessageModel>(json);
            }
            catch 
            {
                return null;
            }
        }
    }
}
