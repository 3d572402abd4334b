/*
 * Tour content: a list of image strings and a list of videos.
 */
using System.Collections.Generic;

namespace Bratalor.Lucid.Cloud.Domain.Tour.Models
{
    public class TourModel
    {
        public IEnumerable<string> Images { get; set; }
        public IEnumerable<TourVideoModel> Videos { get; set; }
    };
}
