/*
 * Turns a program run's account, run and program ids into one encrypted string token, and turns
 * such a token back into those ids. Encrypt joins the three ids with dots and passes the text to
 * the injected string encryptor. Decrypt reverses the steps and rebuilds the model, so both sides
 * need the same encryptor and the same dot-separated layout.
 */
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using System;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun
{
    public class ProgramRunReportTokenEncryptor
    {
        private readonly IStringEncryptor stringEncryptor;

        public ProgramRunReportTokenEncryptor(IStringEncryptor stringEncryptor)
        {
            this.stringEncryptor = stringEncryptor;
        }

        public string Encrypt(ProgramRunReportTokenModel reportTokenModel)
        {
            RequiredStringValidator.Validate(reportTokenModel.AccountId, nameof(reportTokenModel.AccountId));
            RequiredStringValidator.Validate(reportTokenModel.Id, nameof(reportTokenModel.Id));
            RequiredStringValidator.Validate(reportTokenModel.ProgramId, nameof(reportTokenModel.ProgramId));

            // With AccountId a1, Id r7 and ProgramId p3, the plain text is a1.r7.p3.
            var decrytedToken = $"{reportTokenModel.AccountId}.{reportTokenModel.Id}.{reportTokenModel.ProgramId}";
            var encryptedToken = stringEncryptor.Encrypt(decrytedToken);

            return encryptedToken;
        }

        public ProgramRunReportTokenModel Decrypt(string encryptedString)
        {
            RequiredStringValidator.Validate(encryptedString, nameof(encryptedString));

            var decryptedString = stringEncryptor.Decrypt(encryptedString);
            // Empty pieces are dropped, so an id that contains a dot gives more than three parts
            // and is rejected below.
            var decryptedStringSplit = decryptedString.Split(new []{'.'}, StringSplitOptions.RemoveEmptyEntries);
            if (decryptedStringSplit.Length != 3)
            {
                throw new ArgumentException("Invalid encryptedString");
            }
            return new ProgramRunReportTokenModel
            {
                AccountId = decryptedStringSplit[0],
                Id = decryptedStringSplit[1],
                ProgramId = decryptedStringSplit[2],
            };
        }
    }
}
