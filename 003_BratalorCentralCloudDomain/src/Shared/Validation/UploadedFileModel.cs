namespace Bratalor.Central.Cloud.Shared.Validation;

/// <summary>
///     A file sent with a request: its name, content type and bytes
/// </summary>
public class UploadedFileModel
{
    public string FileName { get; set; }

    public string ContentType { get; set; }

    public byte[] Content { get; set; }
}
