/*
 * Records one grant of scan preferences together with the UTC time it was made. The time is taken
 * at construction, so each new authorization from ClientRemoteClientEntity.Authorize gets a new
 * CreateDate. Both setters are public but still enforce their rules: dates are normalized and null
 * preferences throw.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Scan.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientRemoteClientScanAuthorizationValueObject
    {
        public ClientRemoteClientScanAuthorizationValueObject(ScanPreferencesModel scanPreferences)
        {
            CreateDate = DateTime.UtcNow;
            // The preferences model is wrapped in ScanPreferencesValueObject, and the setter below
            // rejects a null result.
            ScanPreferences = new ScanPreferencesValueObject(scanPreferences);
        }

        private ClientRemoteClientScanAuthorizationValueObject()
        {
        }

        public DateTime CreateDate
        {
            get => createDate;
            set => createDate = value.NormalizeAndValidateKind();
        }

        public ScanPreferencesValueObject ScanPreferences
        {
            get => scanPreferences;
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(ScanPreferences));

                scanPreferences = value;
            }
        }

        private ScanPreferencesValueObject scanPreferences;
        private DateTime createDate;
    }
}
