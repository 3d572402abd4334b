/*
 * Records a remote account entry by id, with an archived flag and a date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * RemoteAccount (name: RemoteAccount; is aggregate: False) */
    public partial class AccountRemoteAccountModel
    {
        // Default constructor
        public AccountRemoteAccountModel()
        {
            // Assigning false repeats the bool default, so a new entry starts unarchived. Required
            // on Archived and Date always passes since neither can be null.
            Archived = false;
        }
    
        [Required]
        public string Id { get; set; }
    
        [Required]
        public bool Archived { get; set; }
    
        [Required]
        public DateTime Date { get; set; }
    }
}
