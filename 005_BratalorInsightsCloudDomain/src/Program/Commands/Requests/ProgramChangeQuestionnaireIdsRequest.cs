/*
 * Carries the full replacement list of questionnaire ids for a program. A null or empty list
 * clears it.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands.Requests
{
    public class ProgramChangeQuestionnaireIdsRequest : IProgramRequest
    {
        public IEnumerable<string> QuestionnaireIds { get; set; }
    }
}
