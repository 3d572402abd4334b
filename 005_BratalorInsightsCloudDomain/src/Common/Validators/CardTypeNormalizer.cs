/*
 * Maps a free-text card brand name to CardTypeEnum. RequiredStringValidator first rejects a
 * missing value.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class CardTypeNormalizer
    {
        public static CardTypeEnum Normalize(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            // Matching ignores case but is otherwise exact, so other spellings map to Unknown
            // instead of throwing. For example, "AMEX", "AmericanExpress" and "American Express"
            // all give AmericanExpress, while " visa" with a leading space gives Unknown.
            switch (value.ToLowerInvariant())
            {
                case "mastercard":
                    return CardTypeEnum.MasterCard;
                case "visa":
                    return CardTypeEnum.Visa;
                case "amex":
                    return CardTypeEnum.AmericanExpress;
                case "americanexpress":
                    return CardTypeEnum.AmericanExpress;
                case "american express":
                    return CardTypeEnum.AmericanExpress;
                case "discover":
                    return CardTypeEnum.Discover;
                default:
                    return CardTypeEnum.Unknown;
            }
        }
    }
}
