using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common;

namespace Bratalor.Insights.Cloud.Domain.Client
{
    /// <summary>
    /// The age and gender of a client, which decide the questions and items that apply to it.
    /// </summary>
    public static class ClientContextMapper
    {
        /// <summary>
        /// A missing client gives no context; a client without a date of birth gives no age.
        /// </summary>
        public static ClientContextModel Map(ClientModel client)
        {
            if (client?.PersonInfo == null)
            {
                return null;
            }

            return new ClientContextModel
            {
                Age = client.PersonInfo.DateOfBirth == null ? null : AgeCalculator.GetAge(client.PersonInfo.DateOfBirth),
                Gender = client.PersonInfo.Gender
            };
        }
    }
}
