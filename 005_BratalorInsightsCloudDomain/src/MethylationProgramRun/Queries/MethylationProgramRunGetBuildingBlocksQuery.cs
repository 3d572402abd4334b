/*
 * Holds two flags for fetching building blocks, and the constructor explicitly starts both at
 * false.
 */
namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    public class MethylationProgramRunGetBuildingBlocksQuery 
    {

        public MethylationProgramRunGetBuildingBlocksQuery()
        {
            this.ExcludeOutOfStock = false;
            this.UseCache = false;
        }

        public bool ExcludeOutOfStock { get; set; }
        public bool UseCache { get; set; }
    }
}
