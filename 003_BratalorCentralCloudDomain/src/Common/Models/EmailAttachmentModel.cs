/*
 * One e-mail attachment: the file content as a string, with its file name and content type, all
 * three required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class EmailAttachmentModel
    {
        [Required]
        public string FileContent { get; set; }

        [Required]
        public string FileName { get; set; }

        [Required]
        public string ContentType { get; set; }
    }
}
