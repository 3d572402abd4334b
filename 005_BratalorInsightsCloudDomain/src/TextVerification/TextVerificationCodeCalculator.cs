/*
 * Derives a six-digit code from a phone number, a UTC minute and a secret, and checks a submitted
 * code by recomputing it over nearby minutes.
 */
using System;
using System.Text;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextVerification.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.TextVerification
{
    public static class TextVerificationCodeCalculator
    {
        public static string Calculate(string text, string secret)
        {
            var date = DateTime.UtcNow;
            // Seconds and smaller units are dropped, so the time passes the one-minute-resolution
            // check and every call within one minute hashes the same value.
            var minute = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
            return Calculate(text, minute, secret);
        }


        private static string Calculate(string text, DateTime minute, string secret) {

            RequiredStringValidator.Validate(text, nameof(text));
            TimeSpanResolutionValidator.ValidateOneMinuteResolution(minute.TimeOfDay, nameof(minute));

            var txt = Md5Hasher.GetHash($"{text}.{minute.Ticks}.{secret}").ToLowerInvariant();
            // The first four bytes of the lowercase hash text become an unsigned integer reduced
            // to 0–999999. For example, 4294967295 gives 967295, and 42 is padded to "000042".
            var c = BitConverter.ToUInt32(Encoding.UTF8.GetBytes(txt), 0) % 1000000;
            var code = c.ToString().PadLeft(6, '0');
            return code;
        }


        public static void ValidateVerificationToken(TextVerificationVerifyCodeRequest request, string secret)
        {
            var date = DateTime.UtcNow;
            var minute = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
            var startMiutesTimeSpan = minute.AddMinutes(-30);
            // The loop starts at minute minus 30 and adds one minute before each check, so its 34
            // passes cover 29 minutes before the current minute through 4 minutes after.
            for (var i = 0; i <= 33; i++)
            {
                startMiutesTimeSpan = startMiutesTimeSpan.AddMinutes(1);
                var possibleCode = Calculate(request.Text, startMiutesTimeSpan, secret);
                if (possibleCode == request.VerificationCode)
                {
                    return;
                }
            }

            throw new TextVerificationInvalidCodeException("Invalid verification code.");
        }
    }
}
