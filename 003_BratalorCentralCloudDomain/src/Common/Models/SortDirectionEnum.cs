/*
 * Sort order where Asc is 0 and Desc is 1, so the default is Asc.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models;

public enum SortDirectionEnum
{
    Asc,
    Desc
}
