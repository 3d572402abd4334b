/*
 * Builds one license addon from its model and keeps its two id lists in a fixed form. A null or
 * empty list is stored as null, and a list with repeated ids throws ArgumentException before
 * anything is stored. The constructor runs every setter, so a model with duplicate program or
 * feature ids cannot produce an entity.
 */
using System;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.Entities
{

    public class AccountLicenseAddonEntity
    {
        private string id;

        private IEnumerable<string> programIds;

        private IEnumerable<string> featureIds;

        /// <summary>
        /// Leaves every field at its default, so Id is null here; only code inside the class or
        /// reflection can call this constructor.
        /// </summary>
        private AccountLicenseAddonEntity(){}

        public AccountLicenseAddonEntity(AccountLicenseAddonModel model)
        {
            Id = model.Id;
            IsProfessional = model.IsProfessional;
            ProgramIds = model.ProgramIds;
            FeatureIds = model.FeatureIds;
        }

        public string Id
        {
            get
            {
                return id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }

        }

        public bool IsProfessional { get; set; }

        public IEnumerable<string> ProgramIds 
        { 
            get
            {
                return programIds;
            }
            set
            {
                // Null and empty both become null, so readers only need to test for null; an empty
                // array, for example, gives ProgramIds == null.
                if (value == null || !value.Any())
                {
                    programIds = null;
                    return;
                }

                // A distinct count below the total means an id repeats: {"a","a","b"} gives 2
                // against 3 and throws.
                if(value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("ProgramIds must be unique");
                }

                programIds = value;
            }
        }

        public IEnumerable<string> FeatureIds 
        { 
            get
            {
                return featureIds;

            }
            set
            {

                if (value == null || !value.Any())
                {
                    featureIds = null;
                    return;
                }

                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("FeatureIds must be unique");
                }

                featureIds = value;
            }
        }
    }
}
