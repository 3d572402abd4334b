/*
 * Resolves a billing gateway handle against the three handles in ICommonConfiguration and returns
 * the one to use. Any other value throws ArgumentException.
 */
using System;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.Common.Validators
{
    /// <summary>
    /// Accepts only the billing gateways that are configured; no handle means the default one.
    /// </summary>
    public class GatewayHandleValidator
    {
        private readonly ICommonConfiguration commonConfiguration;

        public GatewayHandleValidator(ICommonConfiguration commonConfiguration)
        {
            this.commonConfiguration = commonConfiguration;
        }

        public string NormalizeAndValidate(string gatewayHandle)
        {
            // Null, empty or whitespace input means the default handle; any other input is trimmed
            // but keeps its case.
            gatewayHandle = string.IsNullOrWhiteSpace(gatewayHandle) ? commonConfiguration.ChargifyDefaultGatewayHandle : gatewayHandle.Trim();

            var handles = new[]
            {
                commonConfiguration.ChargifyDefaultGatewayHandle,
                commonConfiguration.ChargifyCyberSourceUsdGatewayHandle,
                commonConfiguration.ChargifyCyberSourceEurGatewayHandle
            };

            // Unset handles are dropped so they can never match. The comparison is exact and
            // case-sensitive, and a blank input also fails here when no default handle is
            // configured.
            if (!handles.Where(a => !string.IsNullOrEmpty(a)).Contains(gatewayHandle))
            {
                throw new ArgumentException($"Gateway handle '{gatewayHandle}' is not a configured gateway", nameof(gatewayHandle));
            }

            return gatewayHandle;
        }
    }
}
