/*
 * A distinct exception type derived from InvalidOperationException, so handlers for that base type
 * also catch it, with the usual parameterless, message, and message-plus-inner constructors.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Exceptions
{
    public class CompassProgramRunSettingsPossibleShoppingListReductionException 
        : InvalidOperationException
    {
        public CompassProgramRunSettingsPossibleShoppingListReductionException()
        { }
        public CompassProgramRunSettingsPossibleShoppingListReductionException(string message) 
            : base(message)
        { }
        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public CompassProgramRunSettingsPossibleShoppingListReductionException(string message, Exception inner) 
            : base(message, inner)
        { }
    }
}
