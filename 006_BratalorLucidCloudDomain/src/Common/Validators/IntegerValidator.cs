/*
 * Throws ArgumentException for negative values. Zero and positive values pass silently.
 */
using System;

namespace Bratalor.Lucid.Cloud.Domain.Common.Validators
{
    public static class IntegerValidator
    {
        public static void ValidateZeroOrPositive(int value, string paramName)
        {
            if(value < 0)
            {
                throw new ArgumentException($"{value} is not a valid interger for parameter {paramName}. It must be 0 or greater.");
            }
        }


    }
}
