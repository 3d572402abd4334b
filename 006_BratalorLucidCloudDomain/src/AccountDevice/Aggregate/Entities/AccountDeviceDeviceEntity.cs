/*
 * Holds the hardware and OS details of an account device. It is built by copying every field of an
 * AccountDeviceDeviceModel and later updated in place by refresh, which changes only OSVersion and
 * Name. Only Id is validated; the other properties take whatever the model or request carries.
 */
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Aggregate.Entities
{
    public class AccountDeviceDeviceEntity
    {
        private string id;

        public AccountDeviceDeviceEntity(AccountDeviceDeviceModel model)
        {
            // Id is assigned first through its validating setter, so a missing device id fails
            // before the other fields are copied.
            Id = model.Id;
            Platform = model.Platform;
            OSVersion = model.OSVersion;
            Name = model.Name;
            Model = model.Model;
            Manufacturer = model.Manufacturer;
            Idiom = model.Idiom;
        }

        private AccountDeviceDeviceEntity()
        {
        }

        public void Apply(AccountDeviceDeviceRefreshRequest refreshRequest)
        {
            OSVersion = refreshRequest.OSVersion;
            Name = refreshRequest.Name;
        }

        public string Id { get => id; private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public AccountDeviceDevicePlatformEnum Platform { get; private set; }

        public string OSVersion { get; private set; }

        public string Name { get; private set; }

        public string Model { get; private set; }

        public string Manufacturer { get; private set; }

        public AccountDeviceDeviceIdiomEnum? Idiom { get; private set; }
    }
}
