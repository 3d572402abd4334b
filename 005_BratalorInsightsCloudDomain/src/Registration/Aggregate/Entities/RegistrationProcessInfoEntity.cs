/*
 * Tracks one run of registration processing as a small state machine, with one Apply overload per
 * request type. A new entity starts in Waiting; StartProcessing moves Waiting to Processing and
 * stamps StartDate; an error can be logged from Waiting or Processing; a license may be recorded
 * once while Processing; and recording the account id completes the run and fills Duration and
 * CompletedDate. From Error, a Process request returns the entity to Waiting for another attempt.
 * Every transition checks the current Status first and throws InvalidOperationException otherwise.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Aggregate.Entities
{
    public class RegistrationProcessInfoEntity
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor leaves every property at its type default.
        /// </summary>
        private RegistrationProcessInfoEntity()
        {

        }

        /// <summary>
        /// The request carries no data and is never read; it only selects this constructor.
        /// </summary>
        public RegistrationProcessInfoEntity(RegistrationProcessInfoProcessRequest request)
        {
            this.Status = RegistrationProcessInfoStatusEnum.Waiting;

            this.Error = null;
            this.License = null;
            this.AccountId = null;
            this.CompletedDate = null;
            this.StartDate = null;
            this.Duration = null;
        }

        #endregion

        #region Properties

        public RegistrationProcessInfoStatusEnum Status { get; set; }

        public ErrorModel Error { get; set; }

        public AccountCreateLicenseRequest License { get; set; }

        public string AccountId { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? CompletedDate { get; set; }

        public TimeSpan? Duration { get; set; }

        #endregion

        #region Apply

        public void Apply(RegistrationProcessInfoProcessRequest request)
        {
            if (Status != RegistrationProcessInfoStatusEnum.Error)
            {
                throw new InvalidOperationException("Status must be Error to process again.");
            }

            // Only Error, StartDate and Duration are reset; License and AccountId keep their
            // values, so a license recorded before the error still blocks recording another one.
            this.Status = RegistrationProcessInfoStatusEnum.Waiting;

            this.Error = null;
            this.StartDate = null;
            this.Duration = null;
        }

        public void Apply(RegistrationProcessInfoStartProcessingRequest request)
        {
            if (Status != RegistrationProcessInfoStatusEnum.Waiting)
            {
                throw new InvalidOperationException("Status must be Waiting to start processing.");
            }

            this.Status = RegistrationProcessInfoStatusEnum.Processing;

            this.Error = null;
            // StartDate is set only here, which is what lets the account-created step read
            // StartDate.Value.
            this.StartDate = DateTime.UtcNow;
            this.Duration = null;
        }

        public void Apply(RegistrationProcessInfoErrorRequest request)
        {
            if (Status != RegistrationProcessInfoStatusEnum.Processing && Status != RegistrationProcessInfoStatusEnum.Waiting)
            {
                throw new InvalidOperationException("Status must be Processing or Waiting to log an error.");
            }

            this.Status = RegistrationProcessInfoStatusEnum.Error;
            this.Error = request.Error ?? throw new ArgumentNullException(nameof(request.Error));
        }

        public void Apply(RegistrationProcessInfoLicenseCreatedRequest request)
        {
            if (Status != RegistrationProcessInfoStatusEnum.Processing)
            {
                throw new InvalidOperationException("Status must be Processing to log license created.");
            }

            // A license can be recorded only once per entity, and a second request throws even
            // after a retry through Error.
            if (License != null)
            {
                throw new InvalidOperationException("License has already been created. License is not null.");
            }

            this.License = request.License ?? throw new ArgumentNullException(nameof(request.License));
        }

        public void Apply(RegistrationProcessInfoAccountCreatedRequest request)
        {
            if (Status != RegistrationProcessInfoStatusEnum.Processing)
            {
                throw new InvalidOperationException("Status must be Processing to log account created.");
            }

            if (AccountId != null)
            {
                throw new InvalidOperationException("Account has already been created. Account Id is not null.");
            }

            // The id is validated before any field changes, so an invalid id leaves the entity
            // still in Processing.
            RequiredStringValidator.Validate(request.AccountId, nameof(request.AccountId));

            this.AccountId = request.AccountId;

            this.Status = RegistrationProcessInfoStatusEnum.Completed;
            // Status Processing guarantees that StartProcessing set StartDate; for example, a
            // start at 10:00:00 and an account created at 10:00:45 give a Duration of 00:00:45.
            // The two UtcNow reads are separate calls, so CompletedDate can be slightly later than
            // StartDate plus Duration.
            this.Duration = DateTime.UtcNow - StartDate.Value;
            this.CompletedDate = DateTime.UtcNow;
        }

        #endregion
    }
}
