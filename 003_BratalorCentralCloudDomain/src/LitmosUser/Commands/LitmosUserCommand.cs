/*
 * Pairs a Litmos user identifier with a typed request so that a handler gets both the target and
 * its payload together.
 */
using Bratalor.Central.Cloud.Domain.LitmosUser.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands
{
    public class LitmosUserCommand<T> where T : ILitmosUserRequest
    {
        public LitmosUserCommand(LitmosUserIdentifier identifier, T request)
        {
            Identifier = identifier;
            Request = request;
        }

        public LitmosUserIdentifier Identifier { get; }
        public T Request { get; }
    }
}
