namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

/// <summary>
/// A library a subscriber may choose, and what choosing it asks for.
/// </summary>
public class SoftwareProductLibraryModel
{
    public string Name { get; set; }

    public bool MedicalCredentialsRequired { get; set; }

    public bool OnlyShowWithPromotion { get; set; }
}
