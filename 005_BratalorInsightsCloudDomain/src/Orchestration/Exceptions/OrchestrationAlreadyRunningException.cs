using System;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Exceptions
{
    /// <summary>
    /// Orchestration already running exception.
    /// </summary>
    public class OrchestrationAlreadyRunningException : InvalidOperationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestrationAlreadyRunningException" /> class.
        /// </summary>
        public OrchestrationAlreadyRunningException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestrationAlreadyRunningException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public OrchestrationAlreadyRunningException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestrationAlreadyRunningException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Original exception.</param>
        public OrchestrationAlreadyRunningException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
