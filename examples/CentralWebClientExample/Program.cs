// Creates an agreement in Central through the agreement web client, reads it back, and asks for one that
// does not exist. Start the host first (README): dotnet run --project Backend -- --urls http://127.0.0.1:5080
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Queries;
using Bratalor.Central.WebClient.Infrastructure.Agreement;
using ZettaVision.CloudCore.Domain.Exceptions;

var address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
using var http = new HttpClient { BaseAddress = new Uri(address) };
var agreements = new AgreementWebClient(http, new[] { "Bratalor.Central.Cloud.Domain" });

var id = "terms" + Guid.NewGuid().ToString("N").Substring(0, 8);
var request = new AgreementAddRequest { Name = "Terms of use", DocumentVersion = "1.0", Body = "The terms." };
var created = await agreements.HandleAsync(new AgreementCommand<AgreementAddRequest>(new AgreementIdentifier(id), request, null), default);
Console.WriteLine($"created:   {created.Id} \"{created.Name}\" version {created.DocumentVersion}, ETag {created.ETag}");

var read = await agreements.HandleAsync(new AgreementGetByIdQuery { Id = id }, default);
Console.WriteLine($"read back: {read.Id} \"{read.Name}\" version {read.DocumentVersion}: {read.Body}");

try
{
    await agreements.HandleAsync(new AgreementGetByIdQuery { Id = "nosuchagreement" }, default);
    Console.WriteLine("not found: no error came back");
}
catch (ObjectNotFoundException exception)
{
    Console.WriteLine($"not found: {exception.GetType().FullName}: {exception.Message}");
}
