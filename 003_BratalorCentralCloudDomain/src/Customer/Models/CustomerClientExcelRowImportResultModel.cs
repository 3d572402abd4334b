/*
 * Records the outcome of importing one spreadsheet row of client data. It holds one flag for each
 * validation failure, an optional unexpected error and a status. The constructor clears every flag
 * and sets Status to Skipped, so a new result reports no error until a check sets a flag.
 * GetHasError combines all the flags and the error into a single answer, but it never changes
 * Status; the caller has to set Status separately.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerClientExcelRowImportResultModel
    {
        public CustomerClientExcelRowImportResultModel()
        {
            InvalidGender = false;
            InvalidDateOfBirth = false;
            InvalidPhone = false;
            InvalidEmail = false;
            MissingFirstName = false;
            MissingLastName = false;
            MissingGender = false;
            MissingDateOfBirth = false;
            MissingEmail = false;
            ChildWithEmail = false;
            ChildWithPhone = false;
            DuplicateEmail = false;
            DuplicateChild = false;
            ParentNotFound = false;
            Status = CustomerClientImportResultStatusEnum.Skipped;
        }
        /// <summary>
        /// Number of the spreadsheet row that this result describes.
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// When this is non-null, the row failed for a reason outside the flag checks, and
        /// GetHasError counts it as an error.
        /// </summary>
        public Common.Models.ErrorModel UnexpectedError { get; set; }
        public bool ParentNotFound { get; set; }
        public bool InvalidGender { get; set; }
        public bool InvalidDateOfBirth { get; set; }
        public bool InvalidPhone { get; set; }
        public bool InvalidEmail { get; set; }
        public bool MissingFirstName { get; set; }
        public bool MissingLastName { get; set; }
        public bool MissingGender { get; set; }
        public bool MissingDateOfBirth { get; set; }
        public bool MissingEmail { get; set; }
        public bool ChildWithEmail { get; set; }
        public bool ChildWithPhone { get; set; }
        public bool DuplicateEmail { get; set; }
        public bool DuplicateChild { get; set; }
        /// <summary>
        /// Returns true if any of the fourteen flags is set or UnexpectedError is non-null. For
        /// example, a row with only DuplicateEmail set returns true, and a newly constructed
        /// instance returns false.
        /// </summary>
        public bool GetHasError()
        {
            return InvalidGender ||
                InvalidDateOfBirth ||
                InvalidPhone ||
                InvalidEmail ||
                MissingFirstName ||
                MissingLastName ||
                MissingGender ||
                MissingDateOfBirth ||
                MissingEmail ||
                ChildWithEmail ||
                ChildWithPhone ||
                DuplicateEmail ||
                DuplicateChild ||
                ParentNotFound ||
                UnexpectedError != null;
        }
        /// <summary>
        /// If there are arrors the user should be informed the the client was not imported.
        /// </summary>
        public CustomerClientImportResultStatusEnum Status { get; set; }
    }
}
