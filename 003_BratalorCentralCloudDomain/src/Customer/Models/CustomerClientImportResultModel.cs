/*
 * Summarizes a whole client import with counts of skipped, created, changed and errored rows. For
 * each failure kind it also lists the row numbers that hit it. The lists mirror the flags of the
 * per-row result model and add one list for unexpected errors.
 */
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerClientImportResultModel
    {
        public CustomerClientImportResultModel()
        {
            SkipCount = 0;
            CreateCount = 0;
            CreateCount = 0;
            ErrorCount = 0;
        }
        /// <summary>
        /// All four counts start at zero.
        /// </summary>
        public int SkipCount { get; set; }
        public int CreateCount { get; set; }
        public int ChangeCount { get; set; }
        public int ErrorCount { get; set; }
        /// <summary>
        /// The constructor does not set the row lists, so each one stays null until a caller
        /// assigns it.
        /// </summary>
        public IEnumerable<int> InvalidGenderRowIds { get; set; }
        public IEnumerable<int> InvalidDateOfBirthRowIds { get; set; }
        public IEnumerable<int> InvalidPhoneRowIds { get; set; }
        public IEnumerable<int> InvalidEmailRowIds { get; set; }
        public IEnumerable<int> MissingFirstNameRowIds { get; set; }
        public IEnumerable<int> MissingLastNameRowIds { get; set; }
        public IEnumerable<int> MissingGenderRowIds { get; set; }
        public IEnumerable<int> MissingDateOfBirthRowIds { get; set; }
        public IEnumerable<int> MissingEmailRowIds { get; set; }
        public IEnumerable<int> ChildWithEmailRowIds { get; set; }
        public IEnumerable<int> ChildWithPhoneRowIds { get; set; }
        public IEnumerable<int> DuplicateEmailRowIds { get; set; }
        public IEnumerable<int> DuplicateChildRowIds { get; set; }
        public IEnumerable<int> UnexpectedErrorRowIds { get; set; }
        public IEnumerable<int> ParentNotFoundRowIds { get; set; }
    }
}
