/*
 * Binds the account-device identifier, aggregate and model types to LucidStore; the repository has
 * only a constructor that passes the store to AggregateRepository.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountDevice;

public class AccountDeviceRepository : AggregateRepository<AccountDeviceIdentifier, AccountDeviceAggregate, AccountDeviceModel>, IAccountDeviceRepository
{
    public AccountDeviceRepository(LucidStore store)
        : base(store)
    {
    }
}
