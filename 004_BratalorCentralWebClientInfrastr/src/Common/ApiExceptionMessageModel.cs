/*
 * Carries an error's message, data dictionary, type name and stack trace as plain settable
 * properties.
 */
using System.Collections.Generic;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
  public class ApiExceptionMessageModel
  {
    public string Message { get; set; }
    public IDictionary<string, object> Data { get; set; }
    public string Type { get; set; }
    public string StackTrace { get; set; }
  }
}
