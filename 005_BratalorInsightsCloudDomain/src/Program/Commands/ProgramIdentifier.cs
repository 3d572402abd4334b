/*
 * Identifies a program by Id and, for change commands, an ETag. The constructors set neither, the
 * Id only, or both, and Id overrides the base property as sealed.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands
{
    public class ProgramIdentifier : AggregateIdentifier
    {
	    public ProgramIdentifier()
	    {
	    }
	    
	    public ProgramIdentifier(string id)
	    {
		    Id = id;
	    }
        
        public ProgramIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("Programs")]
        public override sealed string Id { get; set; }
    }
}
