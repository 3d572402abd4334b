/*
 * Turns a null or empty id list into null, and rejects a list that contains a repeated id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class UniqueIdsValidator
    {
        public static IEnumerable<string> CleanAndValidate(IEnumerable<string> value, string name)
        {
            if(value == null || !value.Any())
            {
                return null;
            }

            // Distinct uses default string equality, so "A" and "a" count as different ids. The
            // same sequence that was passed in is returned.
            if(value.Distinct().Count() != value.Count())
            {
                throw new InvalidOperationException(name + " must be unique");
            }

            return value;
        }

    }
}
