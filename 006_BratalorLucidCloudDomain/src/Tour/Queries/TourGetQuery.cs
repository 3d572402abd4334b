/*
 * Parameterless query passed to the tour reader. It carries no data.
 */
namespace Bratalor.Lucid.Cloud.Domain.Tour.Queries
{
    public class TourGetQuery
    {
        public TourGetQuery()
        {
        }
    }
}
