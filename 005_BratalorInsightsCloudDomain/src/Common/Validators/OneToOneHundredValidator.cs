/*
 * Throws ArgumentException unless the integer lies between 1 and 100 inclusive. For example, 0 and
 * 101 fail, while 1 and 100 pass.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public static class OneToOneHundredValidator
    {
        public static void Validate(int value, string paramName)
        {
            if (value < 1 || value > 100)
            {
                throw new ArgumentException(String.Format("{0} cannot be {1}.  It must be a number between 1 and 100", paramName, value));
            }
        }
    }
}
