// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
namespace ZettaVision.CloudCore.Domain.Models;

public class FileStreamModel
{
    public Stream Stream { get; set; }

    public string FileName { get; set; }

    public string ContentType { get; set; }

    public long Length { get; set; }
}
