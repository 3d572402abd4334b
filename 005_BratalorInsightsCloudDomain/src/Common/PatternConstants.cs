namespace Bratalor.Insights.Cloud.Domain.Common
{
    /// <summary>
    /// Regular expressions shared by the models' data annotations.
    /// </summary>
    public static class PatternConstants
    {
        /// <summary>
        /// An entity id: lower case letters and digits only, as IdValidator requires.
        /// </summary>
        public const string EntityIdPattern = "^[a-z0-9]*$";
    }
}
