/*
 * Reads shipping method rules by binding a configuration section to a list of
 * ShippingMethodConfigurationModel on each call.
 */
using Bratalor.Central.Cloud.Domain.ShippingMethod.Infrastructure;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

namespace Backend.Central.ShippingMethod;

/// <summary>The shipping method rules of the setting Central:ShippingMethods (empty when unset).</summary>
public class ShippingMethodConfigurationReader : IShippingMethodConfigurationReader
{
    private readonly IConfiguration configuration;

    public ShippingMethodConfigurationReader(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// When the section is missing, binding yields null, and that is replaced by an empty list so
    /// callers never receive null.
    /// </summary>
    public Task<IEnumerable<ShippingMethodConfigurationModel>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<ShippingMethodConfigurationModel>>(configuration.GetSection("Central:ShippingMethods").Get<List<ShippingMethodConfigurationModel>>() ?? new List<ShippingMethodConfigurationModel>());
}
