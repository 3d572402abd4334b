/*
 * Requests one program by Id. A Language that is set and not "en" selects translated text.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    public class ProgramGetByIdQuery
    {
        [Identifier("Programs")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}
