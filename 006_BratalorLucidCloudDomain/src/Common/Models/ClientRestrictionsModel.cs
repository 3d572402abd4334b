/*
 * Pairs an optional gender restriction with an optional age range and compares instances by value,
 * leaving the age comparison to AgeRestrictionModel's own operators.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common.Models
{
    public class ClientRestrictionsModel
    {
        public GenderRestrictionEnum? GenderRestriction { get; set; }
        public AgeRestrictionModel? AgeRestriction { get; set; }
        public override bool Equals(object obj)
        {
            if (obj is null || GetType() != obj.GetType())
            {
                return false;
            }

            ClientRestrictionsModel another = (ClientRestrictionsModel)obj;

            if (GenderRestriction != another.GenderRestriction)
            {
                return false;
            }

            // This != is AgeRestrictionModel's overloaded operator, so two separate age objects
            // with equal bounds match, and two null ranges match too.
            if (AgeRestriction != another.AgeRestriction)
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(ClientRestrictionsModel obj1, ClientRestrictionsModel obj2)
        {
            if (obj1 is null)
            {
                return obj2 is not null;
            }
            return !obj1.Equals(obj2);
        }

        public static bool operator ==(ClientRestrictionsModel obj1, ClientRestrictionsModel obj2)
        {
            // Two null operands are equal; a null left operand with a non-null right one is not.
            if (obj1 is null)
            {
                return obj2 is null;
            }
            return obj1.Equals(obj2);
        }
    }
}
