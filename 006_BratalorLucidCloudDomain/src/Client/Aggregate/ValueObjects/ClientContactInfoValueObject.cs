/*
 * Wraps a client's email and phone as a value that is set only at construction. An empty or null
 * email becomes null, while any other email is replaced by the result of
 * EmailValidator.NormalizeAndValidate. The phone is stored unchanged. The aggregate's email rule
 * therefore sees an empty input as a null email.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;

namespace Bratalor.Lucid.Cloud.Domain.Client.Aggregate.ValueObjects
{
    public class ClientContactInfoValueObject
    {
        public ClientContactInfoValueObject(ClientContactInfoModel model)
        {
            Email = model.Email;
            Phone = model.Phone;
        }

        private ClientContactInfoValueObject()
        {
        }

        /// <summary>
        /// Client's email address
        /// </summary>
        public string Email
        {
            get => email;
            private set
            {
                // Mapping empty to null means that "" and null give the same stored state.
                if (string.IsNullOrEmpty(value))
                {
                    email = null;
                }
                else
                {
                    email = EmailValidator.NormalizeAndValidate(value, nameof(Email));
                }
            }
        }

        /// <summary>
        /// Client's phone number.
        /// </summary>
        public string Phone
        {
            get => phone;
            private set => phone = value;
        }

        private string phone;
        private string email;
    }
}
