/*
 * Checks that the ids read exactly "1", "2", "3" and so on, in order. A null sequence is accepted,
 * and so is an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class SequentialIdsValidator
    {
        public static void Validate(IEnumerable<string> ids)
        {
            if (ids == null)
            {
                return;
            }

            // Expected strings are built from the count and compared position by position using
            // string equality. For example, ["1","3"] fails at the second item, and "01" fails
            // because it is not "1".
            var expectedIds = Enumerable.Range(1, ids.Count()).Select(n => n.ToString()).ToList();
            var actualIds = new List<string>(ids);

            for (int x = 0; x < expectedIds.Count; x++)
            {
                var expectedId = expectedIds[x];
                var actualId = actualIds[x];

                if (expectedId != actualId)
                {
                    throw new InvalidOperationException("Ids must start at 1 and be incremented by one for each following id");
                }
            }
        }
    }
}
