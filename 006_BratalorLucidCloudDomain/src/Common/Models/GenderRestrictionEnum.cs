/*
 * Two values, males only or females only; there is no unrestricted member.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

public enum GenderRestrictionEnum
{
    MalesOnly,
    FemalesOnly
}
