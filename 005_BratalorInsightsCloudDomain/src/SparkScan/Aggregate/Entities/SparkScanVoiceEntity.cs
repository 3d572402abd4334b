/*
 * Holds the voice step of a spark scan: a processing record, a Fourier transform of the voice and
 * a verified flag. The Apply overloads enforce the sequence: create process info, run it, set the
 * transform (which marks the process Completed), then verify. A run can instead end in an error.
 * Once the voice is verified, Apply refuses to create new process info or set a transform.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.Entities
{
    using System;

    using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;

    public class SparkScanVoiceEntity
    {
        SparkScanVoiceFastFourierTransformValueObject fastFourierTransform;

        SparkScanVoiceProcessInfoEntity processInfo;

        /// <summary>
        /// Leaves every member at its default: no process info, no transform, unverified.
        /// </summary>
        SparkScanVoiceEntity()
        {
        }

        /// <summary>
        /// The request's contents are not read; a new voice starts unverified with neither process
        /// info nor transform.
        /// </summary>
        public SparkScanVoiceEntity(SparkScanCreateVoiceRequest request)
        {
            this.ProcessInfo = null;
            this.FastFourierTransform = null;

            this.Verified = false;
        }

        public SparkScanVoiceFastFourierTransformValueObject FastFourierTransform
        {
            get
            {
                return this.fastFourierTransform;
            }

            set
            {
                this.fastFourierTransform = value;
            }
        }

        public bool Verified { get; private set; }

        public SparkScanVoiceProcessInfoEntity ProcessInfo
        {
            get
            {
                return this.processInfo;
            }

            set
            {
                this.processInfo = value;
            }
        }

        public void Apply(SparkScanVoiceProcessInfoCreateRequest request)
        {
            if (this.Verified)
            {
                throw new InvalidOperationException("Cannot create a voice process if it has already been verified.");
            }

            // Replacing the process info with a fresh Waiting one and clearing the transform means
            // a transform must be set again for this new process before verification can succeed.
            this.ProcessInfo = new SparkScanVoiceProcessInfoEntity(request);
            this.FastFourierTransform = null;
        }

        public void Apply(SparkScanVoiceProcessInfoRunRequest request)
        {
            // Run and error requests need process info to have been created first; the state
            // checks themselves happen in SparkScanVoiceProcessInfoEntity.
            if (this.ProcessInfo == null)
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException("ProcessInfo not found");
            }

            this.ProcessInfo.Apply(request);
        }

        public void Apply(SparkScanVoiceProcessInfoErrorRequest request)
        {
            if (this.ProcessInfo == null)
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException("ProcessInfo not found");
            }

            this.ProcessInfo.Apply(request);
        }

        public void Apply(SparkScanVoiceVerifiedRequest request)
        {
            if (this.Verified)
            {
                throw new InvalidOperationException("Cannot verify the voice if it is already verified");
            }

            // Verification needs a transform to have been set by
            // Apply(SparkScanVoiceSetFastFourierTransformRequest).
            if (this.FastFourierTransform == null)
            {
                throw new InvalidOperationException("Cannot verify the voice if FastFourierTransform is null");
            }

            this.Verified = true;
        }

        public void Apply(SparkScanVoiceSetFastFourierTransformRequest request)
        {
            if (this.Verified)
            {
                throw new InvalidOperationException("Cannot set Fast Fourier Transform if it is already verified");
            }

            // A transform is set at most once per process, and a new
            // Apply(SparkScanVoiceProcessInfoCreateRequest) clears it. If the request carries a
            // null transform, the field stays null, so a later set is still allowed.
            if (this.FastFourierTransform != null)
            {
                throw new InvalidOperationException("Cannot set Fast Fourier Transform if it is already set");
            }

            this.FastFourierTransform = request.FastFourierTransform == null ? null : new SparkScanVoiceFastFourierTransformValueObject(request.FastFourierTransform);
            // Marking the process Completed requires ProcessInfo to exist and to be Running;
            // otherwise this call throws.
            this.ProcessInfo.Apply(new SparkScanVoiceProcessInfoCompletedRequest());
        }
    }
}
