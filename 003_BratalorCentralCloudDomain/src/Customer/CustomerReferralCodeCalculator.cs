/*
 * Builds referral codes of the form customerId, a hyphen, then two check digits, and turns a code
 * back into its customer Id. When the code does not match, it throws ArgumentException with the
 * code stored in Data.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Central.Cloud.Domain.Customer
{
    public static class CustomerReferralCodeCalculator
    {
        public static string GetReferralCode(string customerId)
        {
            RequiredStringValidator.Validate(customerId, nameof(customerId));

            string codeCheckDigits = GetCheckDigits(customerId);

            return customerId + "-" + codeCheckDigits;
        }

        /// <summary>
        /// Example for "123": the reversed digits 3, 2, 1 are multiplied by 3, 1, 3, giving 9 + 2 +
        /// 3 = 14, so the code is "123-14".
        /// </summary>
        static string GetCheckDigits(string customerId)
        {
            // multiply each of the digits by 3 or 1 in alternate order starting from the right
            List<int> digits = customerId.Reverse().Select(c => c - '0').ToList();

            int checkSum = 0;
            for (int i = 0; i < digits.Count; i++)
            {
                int factor = i % 2 == 0 ? 3 : 1;
                checkSum += digits[i] * factor;
            }

            // Keeping the last two digits of the sum, then padding a single digit with a leading
            // zero (5 becomes "05"), gives a fixed two-character suffix for non-negative sums.
            checkSum = checkSum % 100;

            string result =  checkSum.ToString();
            if(result.Length == 1)
            {
                result = "0" + result;
            }

            return result;
        }

        public static string GetCustomerIdFromReferralCode(string referralCode)
        {
            // Empty parts are dropped, so "123-14" gives two parts, while "12-3-14" gives three
            // and is rejected.
            string[] split = referralCode.Split('-', StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 2)
            {
                throw new ArgumentException("Invalid referralCode").AddToData("InvalidReferralCode", referralCode);
            }

            string customerId = split[0];
            string expectedCheckDigits = split[1];

            string checkDigits = null;
            try
            {
                checkDigits = GetCheckDigits(customerId);
            }
            catch
            {
                throw new ArgumentException("Invalid referralCode").AddToData("InvalidReferralCode", referralCode);
            }

            if (expectedCheckDigits != checkDigits)
            {
                throw new ArgumentException("Invalid referralCode").AddToData("InvalidReferralCode", referralCode);
            }

            return customerId;
        }
    }
}
