/*
 * Holds one terms-and-conditions agreement copied from a model: the version, the date, the IP
 * address and a document ID, with no checks on any of them.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountTermsAndConditionsAgreementValueObject
    {
        private int version;
        
        private AccountTermsAndConditionsAgreementValueObject()
        {
        }
        
        public AccountTermsAndConditionsAgreementValueObject(AccountTermsAndConditionsAgreementModel model)
        {
            Version = model.Version;
            Date = model.Date;
            IPAddress = model.IPAddress;
            PandaDocDocumentId = model.PandaDocDocumentId;
        }
        
        public int Version
        {
            get => version;
            private set
            {
                version = value;
            }
        }
        
        public DateTime Date { get; private set; }

        /// <summary>
        /// IPAddress and the document ID have public setters and can be changed after construction;
        /// Version and Date cannot.
        /// </summary>
        public string IPAddress { get; set; }
        
        public string PandaDocDocumentId{ get; set; }
    }
}
