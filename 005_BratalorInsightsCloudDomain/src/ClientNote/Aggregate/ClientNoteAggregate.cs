/*
 * Holds one note attached to a client, keyed by account, client and note id. The constructor and
 * Apply(ClientNoteChangeRequest) both route values through the property setters. The setters
 * reject missing ids, require a title of at most 100 characters and cap the body at 2000
 * characters. A new note always starts unarchived.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands;
using Bratalor.Insights.Cloud.Domain.ClientNote.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Aggregate
{
    public class ClientNoteAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string clientId;
        private string body;
        private string title;

        private ClientNoteAggregate() { }

        public ClientNoteAggregate(ClientNoteIdentifier identifier, ClientNoteCreateRequest request)
        {
            AccountId = identifier.AccountId;
            ClientId = identifier.ClientId;
            Id = identifier.Id;
            // Title is set before Body, so an over-long title throws before the body is checked.
            Title = request.Title;
            Body = request.Body;
            Archived = false;
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get
            {
                return accountId;
            }
            private set
            {
                RequiredStringValidator.Validate(value, "AccountId");

                accountId = value;
            }
        }

        [Identifier("Clients")]
        public string ClientId
        {
            get
            {
                return clientId;
            }
            private set
            {
                RequiredStringValidator.Validate(value, "ClientId");

                clientId = value;
            }
        }

        [Identifier("ClientNotes")]
        public string Id
        {
            get
            {
                return id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, "Id");

                id = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                RequiredStringValidator.Validate(value, "Title");

                // The null check keeps value.Length from being read on null; a title of 101
                // characters throws and one of 100 passes.
                if (!string.IsNullOrEmpty(value) && value.Length > 100)
                {
                    throw new InvalidOperationException($"Invalid length {value.Length} characters for Title. Max length is 100");
                }

                title = value;
            }
        }

        public string Body
        {
            get
            {
                return body;
            }
            private set
            {
                // An empty body is stored as null, so readers see a single form for a missing
                // body.
                if (string.IsNullOrEmpty(value))
                {
                    body = null;
                    return;
                }

                // A body of 2001 characters throws; 2000 passes.
                if (value.Length > 2000)
                {
                    throw new InvalidOperationException($"Invalid length {value.Length} characters for Body. Max length is 2000");
                }

                body = value;
            }
        }

        public bool Archived { get; private set; }

        /// <summary>
        /// Replaces the three editable fields in order; if Body throws, Title has already been
        /// replaced on this instance.
        /// </summary>
        public void Apply(ClientNoteChangeRequest request)
        {
            Title = request.Title;
            Body = request.Body;
            Archived = request.Archived;
        }
    }
}
