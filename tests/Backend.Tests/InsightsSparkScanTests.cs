/*
 * Drives the spark scan endpoints of the shared host over HTTP. A helper creates a scan on a fresh
 * account, writes the samples into memory as a 16-bit mono PCM wave, uploads it queued and polls
 * the scan until processing ends. One test checks that a tone yields a completed spectrum. The
 * other chains two more commands on the result and pins the client signature they produce.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Insights spark scans through the host: a recorded voice turned into its spectrum by the queued run.</summary>
[Collection("host")]
public class InsightsSparkScanTests
{
    private readonly HostFixture host;

    public InsightsSparkScanTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ProcessesAnUploadedVoiceIntoItsSpectrum()
    {
        // 8000 samples at the header's 8000 Hz make one second of a 440 Hz sine with peak 8000,
        // well inside the short range.
        var (_, read) = await UploadVoiceAsync(Enumerable.Range(0, 8000).Select(i => (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000))).ToArray());

        Assert.Equal("Completed", (string)read["Voice"]["ProcessInfo"]["State"]);
        Assert.NotEmpty(read["Voice"]["FastFourierTransform"]["Amplitudes"]);
    }

    /// <summary>A scan of a silent recording with clicks a second apart gets the same client signature in every process.</summary>
    [Fact]
    public async Task SignsTheSameReadingsTheSameWay()
    {
        // 64 zero samples make a silent recording.
        var (accountId, read) = await UploadVoiceAsync(new short[64]);

        (_, read, _) = await host.PostAsync("/insights/SparkScan/SparkScanVoiceVerifiedRequest", new { identifier = new { AccountId = accountId, ClientId = "1", Id = (string)read["Id"], ETag = (string)read["ETag"] }, request = new { }, userId = "u1" });
        var clicks = Enumerable.Range(0, 6).Select(i => new DateTime(2024, 1, 1, 10, 0, i, DateTimeKind.Utc));
        (_, read, _) = await host.PostAsync("/insights/SparkScan/SparkScanChangeClickTimestampsRequest", new { identifier = new { AccountId = accountId, ClientId = "1", Id = (string)read["Id"], ETag = (string)read["ETag"] }, request = new { ClickTimestamps = clicks }, userId = "u1" });
        Assert.Equal("Completed", (string)read["Status"]);
        // The expected value is a constant because the signature must depend only on the readings
        // and not on the run.
        Assert.Equal("pIrWZJeYgJaYgJaYgJaYAA==", (string)read["ClientSignature"]);
    }

    /// <summary>A new scan of a new account with the samples uploaded as a 16-bit wave, read back once its voice is processed.</summary>
    private async Task<(string AccountId, JToken Scan)> UploadVoiceAsync(short[] samples)
    {
        var accountId = await InsightsWorld.NewAccountAsync(host, "free", "professional");
        var (status, scan, _) = await host.PostAsync("/insights/SparkScan/SparkScanCreateRequest", new { identifier = new { AccountId = accountId, ClientId = "1" }, request = new { }, userId = "u1" });
        Assert.True(status == 200, scan.ToString());
        Assert.Equal("Voice", (string)scan["Status"]);

        using var wave = new MemoryStream();
        using (var writer = new BinaryWriter(wave, System.Text.Encoding.ASCII, true))
        {
            // The RIFF size counts the 36 header bytes after it plus the data: 8000 samples give
            // 16000 data bytes and a size of 16036.
            writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples.Length * 2); writer.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk holds 16 bytes: PCM, one channel, 8000 Hz, 16000 bytes a second (8000
            // × 2), 2-byte frames and 16 bits.
            writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000); writer.Write((short)2); writer.Write((short)16);
            writer.Write("data".ToCharArray()); writer.Write(samples.Length * 2);
            foreach (var sample in samples)
                writer.Write(sample);
        }

        var identifier = new { AccountId = accountId, ClientId = "1", Id = (string)scan["Id"], ETag = (string)scan["ETag"] };
        (status, _, _) = await host.PostAsync("/insights/SparkScan/SparkScanUploadVoiceRequest", new { identifier, request = new { File = new { Stream = Convert.ToBase64String(wave.ToArray()), FileName = "voice.wav" }, Enqueue = true }, userId = "u1" });
        Assert.Equal(200, status);

        JToken read = null;
        // read starts null, so the null-conditional state matches no final state and the loop
        // always polls at least once. It stops after 50 tries about 100 ms apart and returns the
        // last reply even if processing never finished.
        for (var i = 0; i < 50 && (string)read?["Voice"]?["ProcessInfo"]?["State"] is not ("Completed" or "Error"); i++)
        {
            await Task.Delay(100);
            (_, read, _) = await host.PostAsync("/insights/SparkScan/SparkScanGetByIdQuery", new { AccountId = accountId, ClientId = "1", Id = (string)scan["Id"] });
        }

        return (accountId, read);
    }
}
