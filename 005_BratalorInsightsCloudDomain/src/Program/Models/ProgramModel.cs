/*
 * Read model for a program, returned by the command and query handlers. It holds the id, ETag and
 * aggregate info alongside the name, description and questionnaire ids. Query handlers may
 * overwrite Name and Description in place with translated text.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Program.Models
{
    public class ProgramModel : IAggregateModel
    {
        public ProgramModel() { }
        
        public string Id { get; set; }
        
        public string ETag { get; set; }
        
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }
        
        [Required]
        public string Description { get; set; }

        public IEnumerable<string> QuestionnaireIds { get; set; }
    }
}
