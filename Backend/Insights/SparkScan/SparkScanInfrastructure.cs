/*
 * Handles spark scans: reading and storing them, handing out their next ids, holding uploaded
 * voice recordings in memory, queueing their processing, and drawing their spectra. A WAV stream
 * goes through ReadWave, which averages channels into one series of samples. Convert then
 * transforms the samples and averages the magnitudes per band. The model carries StartingOctave
 * and FrequenciesPerOctave along, and the image generator uses FrequenciesPerOctave from it to
 * colour the bars.
 */
using System.Collections.Concurrent;
using System.Numerics;
using Backend.Host;
using MathNet.Numerics.IntegralTransforms;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.SparkScan;

public class SparkScanReader : ISparkScanReader
{
    private readonly InsightsStore store;
    private readonly IdSequence ids;

    public SparkScanReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<SparkScanModel> HandleAsync(SparkScanGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SparkScanModel>(store, query));

    public Task<PagedResult<SparkScanModel>> HandleAsync(SparkScanGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<SparkScanModel>(store, query));

    /// <summary>
    /// The sequence is asked for the key of the client's spark scan collection, such as
    /// Accounts/7/Clients/3/SparkScans for account 7 and client 3.
    /// </summary>
    public Task<string> HandleAsync(SparkScanGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync($"Accounts/{query.AccountId}/Clients/{query.ClientId}/SparkScans");
}

public class SparkScanRepository : AggregateRepository<SparkScanIdentifier, SparkScanAggregate, SparkScanModel>, ISparkScanRepository
{
    public SparkScanRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The uploaded voice recordings, until their processing deletes them (in memory).</summary>
public class SparkScanVoiceWaveRepository : ISparkScanVoiceWaveRepository
{
    /// <summary>
    /// Keyed by the scan's identifier path; recordings live only in this instance, so only callers
    /// sharing it see them.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> waves = new();

    public Task InsertAsync(SparkScanIdentifier identifier, byte[] bytes, CancellationToken cancellationToken = default)
    {
        waves[IdentifierPath.Of(identifier)] = bytes;
        return Task.CompletedTask;
    }

    public Task DeleteIfExistsAsync(SparkScanIdentifier identifier, CancellationToken cancellationToken = default)
    {
        waves.TryRemove(IdentifierPath.Of(identifier), out _);
        return Task.CompletedTask;
    }

    public Task<byte[]> GetAsync(SparkScanIdentifier identifier, CancellationToken cancellationToken = default) =>
        Task.FromResult(waves.TryGetValue(IdentifierPath.Of(identifier), out var wave) ? wave : throw new ObjectNotFoundException($"No voice for {IdentifierPath.Of(identifier)}."));
}

public class SparkScanCommandEnqueuer : ISparkScanCommandEnqueuer
{
    private readonly CommandQueue queue;

    public SparkScanCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(SparkScanCommand<SparkScanVoiceProcessInfoRunRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}

/// <summary>
/// The spectrum of a PCM WAV recording: the magnitude of its Fourier transform, averaged over bands of a
/// twelfth of an octave from C1 up to the Nyquist frequency, scaled to a peak of 1.
/// </summary>
public class SparkScanAudioToFastFourierTransformConverter : ISparkScanAudioToFastFourierTransformConverter
{
    private const int StartingOctave = 1;
    private const int FrequenciesPerOctave = 12;
    private const double C0 = 16.351597831287414;
    private const int MaxSamples = 1 << 18;

    public SparkScanVoiceFastFourierTransformModel Convert(Stream stream)
    {
        var (samples, sampleRate) = ReadWave(stream);
        // Length is the smallest power of two not below the sample count, capped at MaxSamples:
        // 44100 samples give 65536, and the unused points stay zero.
        var length = 1;
        while (length < samples.Length && length < MaxSamples)
            length <<= 1;
        var buffer = new Complex[length];
        for (var i = 0; i < Math.Min(length, samples.Length); i++)
            buffer[i] = new Complex(samples[i], 0);
        // Every amplitude is divided by the peak at the end, so any overall scaling the transform
        // applies cancels out.
        Fourier.Forward(buffer, FourierOptions.Matlab);

        var binWidth = (double)sampleRate / length;
        var amplitudes = new List<double>();
        for (var band = 0; ; band++)
        {
            // Band b starts at C0 × 2^(1 + b/12) and ends a twelfth of an octave higher. At 44100
            // Hz and 65536 points a bin is about 0.673 Hz, so band 0, from about 32.70 to 34.65
            // Hz, averages bins 48 to 51.
            var low = C0 * Math.Pow(2, StartingOctave + band / (double)FrequenciesPerOctave);
            var high = low * Math.Pow(2, 1.0 / FrequenciesPerOctave);
            // Bands stop at the first one whose upper edge passes half the sample rate; at 44100
            // Hz that leaves 112 bands, 0 to 111.
            if (high > sampleRate / 2.0)
                break;
            var first = (int)Math.Floor(low / binWidth);
            var last = Math.Max(first, (int)Math.Ceiling(high / binWidth) - 1);
            var sum = 0.0;
            for (var bin = first; bin <= last; bin++)
                sum += buffer[bin].Magnitude;
            amplitudes.Add(sum / (last - first + 1));
        }

        // A silent recording has peak 0, and every amplitude is then reported as 0 instead of
        // being divided by zero.
        var peak = amplitudes.Count == 0 ? 0 : amplitudes.Max();
        return new SparkScanVoiceFastFourierTransformModel
        {
            StartingOctave = StartingOctave,
            FrequenciesPerOctave = FrequenciesPerOctave,
            Amplitudes = amplitudes.Select(a => peak > 0 ? a / peak : 0).ToList(),
        };
    }

    /// <summary>The samples of a RIFF/WAVE file (8, 16, 24 or 32 bit PCM, or 32 bit float), channels averaged.</summary>
    private static (double[] Samples, int SampleRate) ReadWave(Stream stream)
    {
        // Disposing the reader also closes the stream the caller passed in.
        using var reader = new BinaryReader(stream);
        if (new string(reader.ReadChars(4)) != "RIFF" || reader.ReadInt32() < 0 || new string(reader.ReadChars(4)) != "WAVE")
            throw new ArgumentException("The voice recording is not a WAV file.");
        int format = 0, channels = 0, sampleRate = 0, bits = 0;
        while (stream.Position + 8 <= stream.Length)
        {
            var id = new string(reader.ReadChars(4));
            var size = reader.ReadInt32();
            if (id == "fmt ")
            {
                // These follow the fmt chunk layout: format, channels, sample rate, 6 skipped
                // bytes (byte rate and block align), then bits per sample; anything past those 16
                // bytes is skipped.
                format = reader.ReadInt16();
                channels = reader.ReadInt16();
                sampleRate = reader.ReadInt32();
                reader.ReadBytes(6);
                bits = reader.ReadInt16();
                reader.ReadBytes(size - 16);
            }
            else if (id == "data")
            {
                // A data chunk seen before any fmt chunk cannot be read, since its sample layout
                // is not yet known.
                if (channels == 0)
                    throw new ArgumentException("The WAV file has no format chunk before its data.");
                var bytesPerSample = bits / 8;
                // The chunk size is trimmed to the bytes left in the stream, and a partial last
                // frame is dropped: 1000 bytes of 16-bit stereo give 250 frames.
                var frames = Math.Min(size, (int)(stream.Length - stream.Position)) / (bytesPerSample * channels);
                var samples = new double[frames];
                for (var frame = 0; frame < frames; frame++)
                {
                    var sum = 0.0;
                    for (var channel = 0; channel < channels; channel++)
                        sum += ReadSample(reader, format, bits);
                    samples[frame] = sum / channels;
                }

                return (samples, sampleRate);
            }
            else
            {
                // Chunks are padded to an even length, so an odd size skips one byte more.
                reader.ReadBytes(size + (size & 1));
            }
        }

        throw new ArgumentException("The WAV file has no data chunk.");
    }

    /// <summary>
    /// Float data (format 3, 32 bits) must be matched before the plain 32-bit case. 8-bit data is
    /// unsigned around 128, so 0 gives -1 and 255 gives about 0.992. 24-bit data is assembled
    /// little-endian with its top byte sign-extended, so bytes 00 00 80 give -1. Any other bit
    /// depth throws.
    /// </summary>
    private static double ReadSample(BinaryReader reader, int format, int bits) => (format, bits) switch
    {
        (3, 32) => reader.ReadSingle(),
        (_, 8) => (reader.ReadByte() - 128) / 128.0,
        (_, 16) => reader.ReadInt16() / 32768.0,
        (_, 24) => ((reader.ReadByte() | reader.ReadByte() << 8 | (sbyte)reader.ReadByte() << 16)) / 8388608.0,
        (_, 32) => reader.ReadInt32() / 2147483648.0,
        _ => throw new ArgumentException($"WAV format {format} with {bits} bits is not read."),
    };
}

/// <summary>A PNG of the spectrum: one bar per band, its height the band's amplitude.</summary>
public class SparkScanVoiceImageGenerator : ISparkScanVoiceImageGenerator
{
    private const int BarWidth = 4;
    private const int Height = 200;

    public byte[] GenerateImage(SparkScanVoiceFastFourierTransformModel fastFourierTransform)
    {
        // A null model or a null amplitude list throws ArgumentNullException.
        var amplitudes = fastFourierTransform?.Amplitudes?.ToList() ?? throw new ArgumentNullException(nameof(fastFourierTransform));
        using var image = new Image<Rgba32>(Math.Max(1, amplitudes.Count * BarWidth), Height, new Rgba32(255, 255, 255));
        for (var band = 0; band < amplitudes.Count; band++)
        {
            // Amplitudes are clamped to 0 to 1 and scaled to at most 199 pixels: 1 fills rows 1 to
            // 199, 0.25 starts at row 150, and 0 draws nothing.
            var top = Height - (int)Math.Round(Math.Clamp(amplitudes[band], 0, 1) * (Height - 1));
            // The hue repeats every octave, so band 0 is drawn as (0, 64, 255) and band 6 of 12 as
            // (127, 64, 127).
            var hue = (band % fastFourierTransform.FrequenciesPerOctave) / (double)Math.Max(1, fastFourierTransform.FrequenciesPerOctave);
            var color = new Rgba32((byte)(255 * hue), 64, (byte)(255 * (1 - hue)));
            // Only the first three of each bar's four columns are filled, leaving a white gap
            // between bars.
            for (var x = band * BarWidth; x < band * BarWidth + BarWidth - 1; x++)
                for (var y = top; y < Height; y++)
                    image[x, y] = color;
        }

        using var output = new MemoryStream();
        image.SaveAsPng(output);
        return output.ToArray();
    }
}
