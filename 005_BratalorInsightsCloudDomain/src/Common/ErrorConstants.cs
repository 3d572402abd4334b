namespace Bratalor.Insights.Cloud.Domain.Common
{
    /// <summary>
    /// Validation messages shared by the models' data annotations.
    /// </summary>
    public static class ErrorConstants
    {
        public const string StringLengthErrorMessage = "The field {0} must be a string with a minimum length of {2} and a maximum length of {1}.";

        public const string InvalidUrlErrorMessage = "The field {0} must be a valid fully-qualified http or https URL.";
    }
}
