/*
 * Turns a sequence of account models into an Excel file and returns it as a raw byte array.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountExcelWriter
    {
        byte[] GetFileAsBytes(IEnumerable<AccountModel> accounts);
    }
}
