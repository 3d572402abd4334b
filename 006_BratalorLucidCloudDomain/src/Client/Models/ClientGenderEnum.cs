/*
 * Lists two genders; Male is 0 and is therefore the default value.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Models;

public enum ClientGenderEnum
{
    Male,
    Female
}
