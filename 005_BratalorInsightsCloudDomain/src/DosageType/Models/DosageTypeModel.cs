/*
 * Read model of a dosage type that the command and query handlers return, with id, ETag, aggregate
 * info, name and archived flag.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Models
{
    public class DosageTypeModel : IAggregateModel
    {
        public DosageTypeModel()
        {
            Archived = false;
        }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Name { get; set; }
        
        public bool Archived { get; set; }
    }
}
