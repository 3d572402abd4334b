/*
 * Gives every derived web client a DomainExceptionMapper built from its constructor's assembly
 * names, used to translate caught exceptions.
 */
using System.Collections.Generic;

namespace Bratalor.Central.WebClient.Infrastructure.Common
{
    public abstract class BaseWebClient
    {
        protected DomainExceptionMapper domainExceptionMapper;

        public BaseWebClient(IEnumerable<string> assemblyNames)
        { 
            domainExceptionMapper = new DomainExceptionMapper(assemblyNames);
        }
    }
}
