/*
 * Structured personal name with two string renderings. ToLong joins every non-empty part in the
 * order prefix, first, middle, last, suffix, then ", credentials"; ToShort joins only first and
 * last name. Both trim the result and collapse runs of spaces.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class PersonNameModel
    {
        public string Prefix { get; set; }

        [Required]
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        [Required]
        public string LastName { get; set; }

        public string Suffix { get; set; }

        public string Credentials { get; set; }

        /// <summary>
        /// Every part after the prefix is added with a leading space, so a missing prefix leaves a
        /// leading space that the trim removes. For example, first "Ann", last "Lee" and
        /// credentials "MD" build " Ann Lee, MD", which becomes "Ann Lee, MD".
        /// </summary>
        public string ToLong()
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Prefix))
            {
                sb.Append(this.Prefix);
            }
            if (!string.IsNullOrEmpty(this.FirstName))
            {
                sb.Append(" " + this.FirstName);
            }
            if (!string.IsNullOrEmpty(this.MiddleName))
            {
                sb.Append(" " + this.MiddleName);
            }
            if (!string.IsNullOrEmpty(this.LastName))
            {
                sb.Append(" " + this.LastName);
            }
            if (!string.IsNullOrEmpty(this.Suffix))
            {
                sb.Append(" " + this.Suffix);
            }
            if (!string.IsNullOrEmpty(this.Credentials))
            {
                sb.Append(", " + this.Credentials);
            }

            string result = sb.ToString();
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            // Parts are only checked for being empty, not blank. A whitespace-only middle name
            // such as " " still adds spaces, which the loop below collapses.
            result = result.Trim();

            // The loop repeats because one Replace pass can leave double spaces behind. For
            // example, "Ann   Lee" becomes "Ann  Lee" and then "Ann Lee".
            while (result.Contains("  "))
            {
                result = result.Replace("  ", " ");
            }

            return result;
        }

        public string ToShort()
        {
            // Null parts concatenate as empty strings. A missing first name yields " Lee", which
            // the trim reduces to "Lee".
            string result = this.FirstName + " " + this.LastName;
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            result = result.Trim();

            while (result.Contains("  "))
            {
                result = result.Replace("  ", " ");
            }

            return result;
        }
    }
}
