/*
 * Checks the ProClinicEmployee routes. An employee added by email gets a user and is listed with
 * it, and an employee stored without a user is listed with a null User. A create request with
 * neither or both of Email and UserId is refused.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

[Collection("host")]
public class CentralProClinicEmployeeTests
{
    private readonly HostFixture host;

    public CentralProClinicEmployeeTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>An employee added by email to a Pro clinic gets a user (and the invitation mail) and is read back from Pro with that user.</summary>
    [Fact]
    public async Task AddsAnEmployeeByEmailAndReadsItBackWithItsUser()
    {
        // The template is posted before the employee is created, because creating an employee
        // sends mail. Its status is ignored, so a template already added on the shared host does
        // no harm.
        await host.PostAsync("/central/EmailTemplate/EmailTemplateAddRequest", new { identifier = new { Id = "clinicemployeeresetpassword" }, request = new { Subject = "Welcome to {{ClinicName}}", Body = "Hello {{EmployeeName}}" }, userId = "u1" });
        var employee = await host.OkAsync("/central/ProClinicEmployee/ProClinicEmployeeCreateRequest", new { identifier = new { ClinicId = "c1" }, request = new { Email = "Eve.Stone@example.com", FirstName = "Eve", LastName = "Stone" }, userId = "u1" });
        var all = await host.OkAsync("/central/ProClinicEmployee/ProClinicEmployeeGetAllWithDetailsQuery", new { Query = new { ClinicId = "c1" } });
        // Single matches on the new employee's Id, so other employees listed for the same clinic
        // do not disturb the check.
        var read = all.Single(e => (string)e["ProClinicEmployee"]["Id"] == (string)employee["Id"]);
        Assert.Equal("Eve", (string)read["User"]["GivenName"]);
        Assert.Equal((string)employee["UserId"], (string)read["User"]["Id"]);
    }

    /// <summary>A Pro employee with no user is listed with a null User beside an employee whose user is read.</summary>
    [Fact]
    public async Task ListsAnEmployeeWithoutAUserBesideOneWithAUser()
    {
        await host.PostAsync("/central/EmailTemplate/EmailTemplateAddRequest", new { identifier = new { Id = "clinicemployeeresetpassword" }, request = new { Subject = "Welcome to {{ClinicName}}", Body = "Hello {{EmployeeName}}" }, userId = "u1" });
        var employee = await host.OkAsync("/central/ProClinicEmployee/ProClinicEmployeeCreateRequest", new { identifier = new { ClinicId = "c2" }, request = new { Email = "Ivy.Moor@example.com", FirstName = "Ivy", LastName = "Moor" }, userId = "u1" });
        // The employee without a user is written straight into the in-memory store resolved from
        // the host's services, under its Lock. The create route would refuse a request with
        // neither Email nor UserId.
        var pro = host.App.Services.GetRequiredService<Bratalor.Pro.WebClient.Domain.ProStore>();
        lock (pro.Lock)
            pro.ClinicEmployees.Add(new() { Id = "e-nouser", ClinicId = "c2", ManageClinicLibraryIds = new List<string>(), Rights = new List<Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models.ClinicEmployeeRights>() });

        var all = await host.OkAsync("/central/ProClinicEmployee/ProClinicEmployeeGetAllWithDetailsQuery", new { Query = new { ClinicId = "c2" } });
        Assert.Equal("Ivy", (string)all.Single(e => (string)e["ProClinicEmployee"]["Id"] == (string)employee["Id"])["User"]["GivenName"]);
        // A missing User property and an explicit JSON null both count as null here.
        Assert.Equal(JTokenType.Null, all.Single(e => (string)e["ProClinicEmployee"]["Id"] == "e-nouser")["User"]?.Type ?? JTokenType.Null);
    }

    /// <summary>
    /// The first two cases carry neither or both of Email and UserId, and get 422. The third
    /// carries Email alone, without names, and expects 400 instead.
    /// </summary>
    [Theory]
    [InlineData("{\"FirstName\":\"A\",\"LastName\":\"B\"}", 422)]
    [InlineData("{\"Email\":\"a@example.com\",\"UserId\":\"u9\"}", 422)]
    [InlineData("{\"Email\":\"a@example.com\"}", 400)]
    public async Task RefusesAnEmployeeWithoutExactlyOneOfEmailAndUser(string request, int expected)
    {
        var (status, _, _) = await host.PostAsync("/central/ProClinicEmployee/ProClinicEmployeeCreateRequest", new { identifier = new { ClinicId = "c1" }, request = Newtonsoft.Json.Linq.JObject.Parse(request) });
        Assert.Equal(expected, status);
    }
}
