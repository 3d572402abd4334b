/*
 * Answers the two option queries with fixed, hard-coded lists. The query objects, their paging
 * parameters and the cancellation tokens are not read. Each call builds a new list.
 */
using System.Collections.Generic;
using System.Threading;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Queries
{
    public class LibraryRequestQueryHandler : ILibraryRequestQueryHandler
    {
        /// <summary>
        /// Returns the sixteen dose units in alphabetical order.
        /// </summary>
        public IEnumerable<string> Handle(
           LibraryRequestDoseGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return new List<string>
            {
                "Bottles",
                "Capsules",
                "Drops",
                "Grams",
                "Milligrams",
                "Milliliters",
                "Minutes",
                "Ounces",
                "Packets",
                "Pieces",
                "Scoops",
                "Seconds",
                "Sprays",
                "Tablespoons",
                "Tablets",
                "Teaspoons"
            };
        }

        /// <summary>
        /// Returns the three gender options, whose strings may be stored in the Gender field of a
        /// request model.
        /// </summary>
        public IEnumerable<string> Handle(
           LibraryRequestGenderGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return new List<string>
            {
                "Male Only",
                "Female Only",
                "Gender Neutral"
            };
        }
    }
}
