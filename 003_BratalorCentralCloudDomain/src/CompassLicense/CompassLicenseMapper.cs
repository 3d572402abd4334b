/*
 * Converts a Compass license response into the domain CompassLicenseModel, turning offset
 * timestamps into UTC DateTime values. AggregateInfo and Claim are always created, while
 * Expiration, DeviceInfo and Product are null whenever the matching response section is null.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CompassLicense
{
    public static class CompassLicenseMapper
    {
        public static Models.CompassLicenseModel Map(Compass.WebClient.Domain.License.Models.LicenseResponse compassLicenseResponse)
        {
            // When EntityActivity or one of its dates is missing, the activity dates fall back to
            // DateTime.MinValue and the user ids stay null. Inside a present ExpirationDateInfo, a
            // missing expiration or kill date likewise becomes DateTime.MinValue even though the
            // model's properties are nullable, so MinValue rather than null marks an absent date
            // there. The claim dates, by contrast, stay null when the response lacks them.
            var model = new Models.CompassLicenseModel
            {
                AccountId = compassLicenseResponse.AccountId,
                Id = compassLicenseResponse.Id,

                AggregateInfo = new()
                {
                    LastModifiedByUserId = compassLicenseResponse.EntityActivity?.LastModifiedBy,
                    LastModifiedDate = compassLicenseResponse.EntityActivity?.LastModifiedDate?.UtcDateTime ?? DateTime.MinValue,
                    CreatedByUserId = compassLicenseResponse.EntityActivity?.CreatedBy,
                    CreatedDate = compassLicenseResponse.EntityActivity?.CreatedDate?.UtcDateTime ?? DateTime.MinValue,
                },

                Expiration = compassLicenseResponse.ExpirationDateInfo != null ?
                    new Models.CompassLicenseExpirationModel
                    {
                        Date = compassLicenseResponse.ExpirationDateInfo?.ExpirationDate?.UtcDateTime ?? DateTime.MinValue,
                        KillDate = compassLicenseResponse.ExpirationDateInfo?.KillDate?.UtcDateTime ?? DateTime.MinValue,
                        IsActive = compassLicenseResponse.ExpirationDateInfo?.IsActive,
                    } :
                    null,

                DeviceInfo = compassLicenseResponse.DeviceInfo != null ?
                    new Models.CompassLicenseDeviceInfoModel
                    {
                        Name = compassLicenseResponse.DeviceInfo.Name,
                        Properties = compassLicenseResponse.DeviceInfo.Properties,
                    } :
                    null,

                Product = compassLicenseResponse.Product != null ?
                    new Common.Models.NameIdModel
                    {
                        Id = compassLicenseResponse.Product.Id,
                        Name = compassLicenseResponse.Product.Name,
                    } :
                    null,

                Claim = new Models.CompassLicenseClaimModel
                {
                    ClaimedDate = compassLicenseResponse.ClaimedDate?.UtcDateTime,
                    LastValidated = compassLicenseResponse.ClaimLastValidated?.UtcDateTime,
                    IsClaimed = compassLicenseResponse.IsClaimed,
                },
            };

            return model;
        }
    }
}
