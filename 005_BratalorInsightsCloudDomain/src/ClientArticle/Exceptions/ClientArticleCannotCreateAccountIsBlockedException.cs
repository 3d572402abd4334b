/*
 * Derives from InvalidOperationException and offers the usual parameterless, message and
 * message-plus-inner constructors, so handlers that catch InvalidOperationException also catch it.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Exceptions
{
    public class ClientArticleCannotCreateAccountIsBlockedException : InvalidOperationException
    {
        public ClientArticleCannotCreateAccountIsBlockedException()
        { }

        public ClientArticleCannotCreateAccountIsBlockedException(string message) : base(message)
        { }

        public ClientArticleCannotCreateAccountIsBlockedException(string message, Exception inner) : base(message, inner)
        { }
    }
}
