/*
 * Input for creating an English text; the text and its type are both marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests
{
    public class EnglishTextAddRequest : IEnglishTextRequest
    {
        [Required]
        public string Text { get; set; }

        [Required]
        public EnglishTextTypeEnum Type { get; set; }
    }
}
