/*
 * Three values with implicit numbers: Male is 0, Female 1, Other 2.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models;

public enum GenderEnum
{
    Male,
    Female,
    Other
}
