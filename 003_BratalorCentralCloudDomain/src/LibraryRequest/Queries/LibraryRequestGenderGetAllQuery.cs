/*
 * Query for the gender options, with paging parameters.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.LibraryRequest.Queries
{
    public class LibraryRequestGenderGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }
    }
}
