/*
 * Maps a billing gateway handle to a display name and to the currencies it accepts, by comparing
 * it with the three handles in ICommonConfiguration. The match is exact, with no trimming or case
 * folding. An unknown handle yields null or an empty list rather than an error.
 */
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Names the configured billing gateways and the currencies each takes.
    /// </summary>
    public class PaymentGatewayMapper
    {
        private readonly ICommonConfiguration commonConfiguration;

        public PaymentGatewayMapper(ICommonConfiguration commonConfiguration)
        {
            this.commonConfiguration = commonConfiguration;
        }

        /// <summary>
        /// Null for a handle that is not configured.
        /// </summary>
        public string GetGatewayName(string gatewayHandle)
        {
            // Without this guard, an empty input would match any configured handle that is itself
            // empty.
            if (string.IsNullOrEmpty(gatewayHandle))
            {
                return null;
            }

            // The checks run in order, so when two configured handles hold the same value the
            // first match wins: USD, then EUR, then default.
            if (gatewayHandle == commonConfiguration.ChargifyCyberSourceUsdGatewayHandle)
            {
                return "CyberSource USD";
            }

            if (gatewayHandle == commonConfiguration.ChargifyCyberSourceEurGatewayHandle)
            {
                return "CyberSource EUR";
            }

            if (gatewayHandle == commonConfiguration.ChargifyDefaultGatewayHandle)
            {
                return "Default";
            }

            return null;
        }

        /// <summary>
        /// Empty for a handle that is not configured.
        /// </summary>
        public IEnumerable<string> GetGatewayCurrencies(string gatewayHandle)
        {
            if (string.IsNullOrEmpty(gatewayHandle))
            {
                return new List<string>();
            }

            if (gatewayHandle == commonConfiguration.ChargifyCyberSourceEurGatewayHandle)
            {
                return new List<string> { "EUR" };
            }

            // The default gateway takes USD, like the USD gateway. EUR is checked first here, so a
            // handle that EUR shares with another entry gives EUR.
            if (gatewayHandle == commonConfiguration.ChargifyCyberSourceUsdGatewayHandle || gatewayHandle == commonConfiguration.ChargifyDefaultGatewayHandle)
            {
                return new List<string> { "USD" };
            }

            return new List<string>();
        }
    }
}
