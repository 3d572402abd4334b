/*
 * One tour entry that pairs a video string with an image string.
 */
namespace Bratalor.Lucid.Cloud.Domain.Tour.Models
{
    public class TourVideoModel
    {
        public string Image { get; set; }
        public string Video { get; set; }
    }
}
