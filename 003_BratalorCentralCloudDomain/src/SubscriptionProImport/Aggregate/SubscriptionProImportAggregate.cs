/*
 * Holds the state of one Pro import run and enforces its lifecycle. Creation or a rerun puts it in
 * Running with a fresh start time, cleared ids and error, and one more run counted in Metrics.
 * While it is Running, the clinic id and both license ids can be set. Completion then needs the
 * clinic id and the first license id, and marking an error needs an ErrorModel. Completed and
 * Error each stamp EndDate and bump their own metric. Every Set, Completed and Error request
 * throws InvalidOperationException once the status has left Running, so only a rerun brings it
 * back.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Aggregate
{
	public class SubscriptionProImportAggregate : IAggregate
	{
		private string customerId;
		private string id;

		/// <summary>
		/// Parameterless constructor that sets only the two waiting flags. All other state keeps
		/// its type defaults.
		/// </summary>
		private SubscriptionProImportAggregate()
		{
			WaitingOnPrescription = false;
			WaitingOnCredentials = false;
		}

		[Identifier("SubscriptionProImports")]
		public string Id
		{
			get { return id; }
			// Rejects the value through RequiredStringValidator before storing it, so a failed set
			// leaves the old id untouched.
			private set { RequiredStringValidator.Validate(value, "Id"); id = value; }
		}

		public DateTime SubscriptionLastModifiedDate { get; private set; }

		public string CustomerId
		{
			get { return customerId; }
			private set { RequiredStringValidator.Validate(value, "CustomerId"); customerId = value; }
		}

		public string ProClinicId { get; private set; }

		public string ProLicenseId { get; private set; }

		public string ProLicenseId2 { get; private set; }

		public ProcessStatusEnum Status { get; private set; }

		public ErrorValueObject Error { get; private set; }

		public DateTime StartDate { get; private set; }

		public DateTime? EndDate { get; private set; }

		public bool WaitingOnCredentials { get; private set; }

		public bool WaitingOnPrescription { get; private set; }

		public ImportMetricsEntity Metrics { get; private set; }

		/// <summary>
		/// Starts a new run. Metrics is created here and immediately counts this first run, so a
		/// fresh aggregate already shows a run count of one.
		/// </summary>
		public SubscriptionProImportAggregate(SubscriptionProImportIdentifier identifier, SubscriptionProImportAddForAggregateRequest request)
		{
			Id = identifier.Id;
			CustomerId = request.CustomerId;
			SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;

			ProClinicId = null;
			ProLicenseId = null;

			Status = ProcessStatusEnum.Running;
			WaitingOnPrescription = false;
			WaitingOnCredentials = false;
			Error = null;

			StartDate = DateTime.UtcNow;
			EndDate = null;

			Metrics = new ImportMetricsEntity();
			Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
		}

		/// <summary>
		/// Has no status guard, so a rerun is accepted from Running, Completed or Error alike. It
		/// reuses the Metrics entity from earlier runs instead of replacing it, so counts
		/// accumulate across reruns.
		/// </summary>
		public void Apply(SubscriptionProImportRerunForAggregateRequest request)
		{
			CustomerId = request.CustomerId;
			SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;

			ProClinicId = null;
			ProLicenseId = null;

			Status = ProcessStatusEnum.Running;
			WaitingOnPrescription = false;
			WaitingOnCredentials = false;
			Error = null;

			StartDate = DateTime.UtcNow;
			EndDate = null;

			Metrics.Apply(new ImportMetricsIncrementRunCountRequest());

			// A forced rerun is counted twice: once as a run and once as a forced run.
			if (request.Force)
			{
				Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
			}
		}

		public void Apply(SubscriptionProImportSetProClinicIdRequest request)
		{
			// The status check runs before validation, so a non-running import throws
			// InvalidOperationException even when the id is valid.
			if (Status != ProcessStatusEnum.Running) { throw new InvalidOperationException("Cannot change ProClinicId if it is not running."); }
			RequiredStringValidator.Validate(request.ProClinicId, "ProClinicId");

			ProClinicId = request.ProClinicId;
		}

		public void Apply(SubscriptionProImportSetProLicenseIdRequest request)
		{
			if (Status != ProcessStatusEnum.Running) { throw new InvalidOperationException("Cannot change ProLicenseId if it is not running."); }
			RequiredStringValidator.Validate(request.ProLicenseId, "ProLicenseId");

			ProLicenseId = request.ProLicenseId;
		}

		public void Apply(SubscriptionProImportSetProLicenseId2Request request)
		{
			if (Status != ProcessStatusEnum.Running) { throw new InvalidOperationException("Cannot change ProLicenseId2 if it is not running."); }
			// An empty string is turned into null on the request object itself, so callers see
			// their request changed. This id is optional, unlike the other two.
			if (string.IsNullOrEmpty(request.ProLicenseId2)) { request.ProLicenseId2 = null; }

			ProLicenseId2 = request.ProLicenseId2;
		}

		public void Apply(SubscriptionProImportCompletedRequest request)
		{
			if (Status != ProcessStatusEnum.Running) { throw new InvalidOperationException("Cannot mark as completed if it is not running."); }
			// Completion requires the clinic id and the first license id, checked in that order.
			// ProLicenseId2 is not checked.
			if (string.IsNullOrEmpty(ProClinicId)) { throw new InvalidOperationException("Cannot mark as completed if ProClinicId is not set."); }
			if (string.IsNullOrEmpty(ProLicenseId)) { throw new InvalidOperationException("Cannot mark as completed if ProLicenseId is not set."); }

			Status = ProcessStatusEnum.Completed;
			EndDate = DateTime.UtcNow;

			Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
		}

		public void Apply(SubscriptionProImportErrorRequest request)
		{
			if (Status != ProcessStatusEnum.Running) { throw new InvalidOperationException("Cannot mark error if it is not running."); }
			// The null check comes after the status check. A null error on a Running import throws
			// ArgumentNullException and leaves the status unchanged.
			if (request.Error == null) { throw new ArgumentNullException("Error"); }

			Status = ProcessStatusEnum.Error;
			EndDate = DateTime.UtcNow;
			Error = new ErrorValueObject(request.Error);
			// The waiting flags are only ever set to true here. Creation and rerun reset both of
			// them to false.
			WaitingOnPrescription = request.WaitingOnPrescription;
			WaitingOnCredentials = request.WaitingOnCredentials;

			Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
		}
	}
}
