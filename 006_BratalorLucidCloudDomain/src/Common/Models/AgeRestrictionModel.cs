/*
 * Holds an optional lower and upper age bound and gives the type value equality, so instances with
 * the same bounds compare equal through Equals, == and != whatever their references.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common.Models
{
    public class AgeRestrictionModel
    {
        public double? MinimumAllowedAge { get; set; }
        public double? MaximumAllowedAge { get; set; }

        public override bool Equals(object obj)
        {
            // Only an object of exactly the same runtime type can be equal, so a subclass instance
            // never equals a base one.
            if (obj is null || GetType() != obj.GetType())
            {
                return false;
            }

            AgeRestrictionModel another = (AgeRestrictionModel)obj;

            // Lifted comparison on double?: two nulls match, but null against any number counts as
            // different.
            if (MinimumAllowedAge != another.MinimumAllowedAge)
            {
                return false;
            }

            if (MaximumAllowedAge != another.MaximumAllowedAge)
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(AgeRestrictionModel obj1, AgeRestrictionModel obj2)
        {
            // A null left operand is settled here because Equals cannot be called on null; a null
            // right operand reaches Equals and yields false.
            if (obj1 is null)
            {
                return obj2 is not null;
            }
            return !obj1.Equals(obj2);
        }

        public static bool operator ==(AgeRestrictionModel obj1, AgeRestrictionModel obj2)
        {
            if (obj1 is null)
            {
                return obj2 is null;
            }
            return obj1.Equals(obj2);
        }

    }
}
