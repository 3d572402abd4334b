/*
 * Holds one parsed spreadsheet row: its row number, the client data read from it, and flags that
 * mark gender or date of birth as invalid, both false after construction.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerClientExcelRowModel
    {
        public CustomerClientExcelRowModel()
        {
            InvalidGender = false;
            InvalidDateOfBirth = false;
        }
        public int Row { get; set; }
        public CustomerClientModel Client { get; set; }
        public bool InvalidGender { get; set; }
        public bool InvalidDateOfBirth { get; set; }
    }
}
