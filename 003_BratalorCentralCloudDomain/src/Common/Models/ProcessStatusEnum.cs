/*
 * Process states numbered implicitly: Running is 0, Completed 1, Error 2.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models;

public enum ProcessStatusEnum
{
    Running,
    Completed,
    Error,
}
