/*
 * Models one spark scan as an aggregate that moves through three statuses: Voice, then Click, then
 * Completed. In Voice, the Apply overloads create the voice, manage its processing and transform,
 * and verify it. Each of them checks the status and delegates to SparkScanVoiceEntity, and a
 * successful verification moves the status to Click. In Click, six strictly increasing click
 * timestamps are accepted. A client signature is then computed from the voice transform and the
 * gaps between clicks, and the status becomes Completed. Account, client and scan ids are set at
 * construction through validating setters.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using Newtonsoft.Json;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;

    using Bratalor.Insights.Cloud.Domain.Common.Validators;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.Entities;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

    public class SparkScanAggregate : IAggregate
    {
        string id;

        string accountId;

        string clientId;

        private SparkScanAggregate()
        {
        }

        /// <summary>
        /// The request's contents are not read; every new scan starts in Voice status with no
        /// voice.
        /// </summary>
        public SparkScanAggregate(SparkScanIdentifier identifier, SparkScanCreateRequest request)
        {
            this.AccountId = identifier.AccountId;
            this.ClientId = identifier.ClientId;
            this.Id = identifier.Id;

            this.Status = SparkScanStatusEnum.Voice;
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get
            {
                return this.accountId;
            }

            set
            {
                // Each id setter passes the value to RequiredStringValidator before storing it.
                // The AccountId setter is public, while the ClientId and Id setters are private.
                RequiredStringValidator.Validate(value, nameof(this.AccountId));
                this.accountId = value;
            }
        }

        [Identifier("Clients")]
        public string ClientId
        {
            get
            {
                return this.clientId;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.ClientId));
                this.clientId = value;
            }
        }

        [Identifier("SparkScans")]
        public string Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        public SparkScanVoiceEntity Voice { get; set; }

        public IEnumerable<DateTime> ClickTimestamps { get; set; }

        public string ClientSignature { get; set; }

        public SparkScanStatusEnum Status { get; set; }

        public void Apply(SparkScanCreateVoiceRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot create voice unless the status is 'Voice'");
            }

            if (this.Voice != null)
            {
                // A voice is created once per scan. Later processing attempts are started on the
                // existing voice through Apply(SparkScanVoiceProcessInfoCreateRequest).
                throw new ObjectAlreadyExistsException("Cannot create voice if it already exist");
            }

            this.Voice = new SparkScanVoiceEntity(request);
        }

        public void Apply(SparkScanVoiceProcessInfoCreateRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot create voice process unless the status is 'Voice'");
            }

            if (this.Voice == null)
            {
                throw new ObjectNotFoundException("Voice not found");
            }

            this.Voice.Apply(request);
        }

        public void Apply(SparkScanVoiceProcessInfoRunRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot run voice process unless the status is 'Voice'");
            }

            if (this.Voice == null)
            {
                throw new ObjectNotFoundException("Voice not found");
            }

            this.Voice.Apply(request);
        }

        public void Apply(SparkScanVoiceProcessInfoErrorRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot error voice process unless the status is 'Voice'");
            }

            if (this.Voice == null)
            {
                throw new ObjectNotFoundException("Voice not found");
            }

            this.Voice.Apply(request);
        }

        public void Apply(SparkScanVoiceSetFastFourierTransformRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot set FastFourierTransform unless the status is 'Voice'");
            }

            if (this.Voice == null)
            {
                throw new ObjectNotFoundException("Voice not found");
            }

            this.Voice.Apply(request);
        }

        public void Apply(SparkScanVoiceVerifiedRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Voice)
            {
                throw new InvalidOperationException("Cannot verify Voice unless the status is 'Voice'");
            }

            if (this.Voice == null)
            {
                throw new ObjectNotFoundException("Voice not found");
            }

            // The status moves to Click only after the voice accepts verification; if the voice
            // throws, the status stays Voice.
            this.Voice.Apply(request);
            this.Status = SparkScanStatusEnum.Click;
        }

        public void Apply(SparkScanChangeClickTimestampsRequest request)
        {
            if (this.Status != SparkScanStatusEnum.Click)
            {
                throw new InvalidOperationException("Cannot change ClickTimestamps unless the status is 'Click'");
            }

            if (request.ClickTimestamps == null)
            {
                throw new ArgumentNullException(nameof(request.ClickTimestamps));
            }

            // Exactly six timestamps give the five gaps that CalculateClickSignatureBytes reads.
            if (request.ClickTimestamps.Count() != 6)
            {
                throw new InvalidOperationException("ClickTimestamps must have 6 entries");
            }

            // The sorted copy must equal the given order, so equal neighbours pass this check and
            // are caught by the distinct check. Together the two checks demand strictly increasing
            // times.
            if (request.ClickTimestamps.OrderBy(i => i).ToList().SequenceEqual(request.ClickTimestamps) == false)
            {
                throw new InvalidOperationException("ClickTimestamps must be ascending order");
            }

            if (request.ClickTimestamps.Distinct().Count() != 6)
            {
                throw new InvalidOperationException("Timestamps must be unique.");
            }

            this.ClickTimestamps = request.ClickTimestamps;
            // The signature reads both the voice transform and the stored timestamps, so it is
            // computed after ClickTimestamps is assigned.
            this.ClientSignature = this.CalculateClientSignature();
            this.Status = SparkScanStatusEnum.Completed;
        }

        /// <summary>
        /// Adds the 16-byte voice and click signatures as numbers and Base64-encodes the 16-byte
        /// sum, giving a 24-character string. That string is passed to SignatureValidator before it
        /// is returned.
        /// </summary>
        string CalculateClientSignature()
        {
            var voiceSignatureBytes = this.CalculateVoiceSignatureBytes();
            var clickSignatureBytes = this.CalculateClickSignatureBytes();
            var added = Convert.ToBase64String(BinaryAdd(voiceSignatureBytes, clickSignatureBytes));
            SignatureValidator.Validate(added, nameof(this.ClientSignature));
            return added;
        }

        /// <summary>
        /// Reaching Click status required a verified voice, and verification required a transform,
        /// so along the Apply path Voice.FastFourierTransform is set here. The amplitudes' JSON
        /// text, and hence their values and order, decides the result; bytes 4 to 15 stay zero.
        /// </summary>
        byte[] CalculateVoiceSignatureBytes()
        {
            // Hashes the JSON text of the amplitudes with MD5, the same in every process; its first 4
            // bytes are kept.
            var amplitudeHash = MD5.HashData(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this.Voice.FastFourierTransform.Amplitudes)));

            // create 16 byte array (guid)
            var voiceSignatureBytes = new byte[16];
            for (int cnt = 0; cnt < 16; cnt++)
            {
                voiceSignatureBytes[cnt] = 0;
            }

            voiceSignatureBytes[0] = amplitudeHash[0];
            voiceSignatureBytes[1] = amplitudeHash[1];
            voiceSignatureBytes[2] = amplitudeHash[2];
            voiceSignatureBytes[3] = amplitudeHash[3];
            return voiceSignatureBytes;
        }

        /// <summary>
        /// Turns the five gaps between consecutive click timestamps into bytes. Gap i fills bytes
        /// 3i to 3i+2 with the three lowest bytes of its tick count, so bytes 0 to 14 are used and
        /// byte 15 stays zero.
        /// </summary>
        byte[] CalculateClickSignatureBytes()
        {
            var clickTimestampArray = this.ClickTimestamps.ToArray();
            var deltas = new TimeSpan[5];
            for (var delta = 0; delta < 5; delta++)
            {
                deltas[delta] = clickTimestampArray[delta + 1] - clickTimestampArray[delta];
            }

            var clickSignatureBytes = new byte[16];
            for (var cnt = 0; cnt < 16; cnt++)
            {
                clickSignatureBytes[cnt] = 0;
            }

            for (var i = 0; i < 5; i++)
            {
                // Keeping three bytes takes each gap modulo 2^24 ticks, about 1.68 seconds.
                // Example: a one-second gap is 10,000,000 ticks (0x989680), which on a
                // little-endian machine contributes 0x80, 0x96, 0x98.
                var tickBytes = BitConverter.GetBytes(deltas[i].Ticks);
                clickSignatureBytes[i * 3] = tickBytes[0];
                clickSignatureBytes[i * 3 + 1] = tickBytes[1];
                clickSignatureBytes[i * 3 + 2] = tickBytes[2];
            }

            return clickSignatureBytes;
        }

        /// <summary>
        /// Adds two equal-length byte arrays as unsigned little-endian integers, with index 0 least
        /// significant. A carry out of the last byte is dropped, so the sum wraps at the array's
        /// width.
        /// </summary>
        static byte[] BinaryAdd(byte[] a, byte[] b)
        {
            if (a.Length == 0)
            {
                throw new InvalidOperationException("cannot add with an empty array");
            }

            if (a.Length != b.Length)
            {
                throw new InvalidOperationException("a must be the same length as b");
            }

            var result = new byte[a.Length];
            var carry = false;
            for (var i = 0; i < b.Length; i++)
            {
                // Example: 0xFF + 0x02 gives 0x101, which stores 0x01 and carries 1 into the next
                // byte. The carry adds at most 1, so sum never exceeds 511.
                int sum = a[i] + b[i];
                if (carry)
                {
                    sum++;
                }

                result[i] = (byte)(sum & 0xff);
                carry = sum > 255;
            }

            return result.ToArray();
        }
    }
}
