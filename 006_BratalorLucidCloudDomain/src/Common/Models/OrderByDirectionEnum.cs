/*
 * Sort direction, ascending or descending; Asc is the zero default value.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

public enum OrderByDirectionEnum
{
    Asc,
    Desc
}
