/*
 * Small services behind the domain's common interfaces: an in-process cache, phone parsing and
 * checks, string encryption, time-zone lookup, statistics, and JSON-based copying and comparison.
 * The classes do not call each other; each wraps a library or platform API. Cache and
 * StringEncryptor keep state per instance (the entry store and the derived key), while the others
 * keep nothing between calls apart from the static phone utility.
 */
using System.Security.Cryptography;
using System.Text;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using MathNet.Numerics.Statistics;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PhoneNumbers;

namespace Backend.Insights.Common;

public class Cache : ICache
{
    /// <summary>
    /// Each Cache instance owns its own MemoryCache, so entries are shared only through the same
    /// instance.
    /// </summary>
    private readonly MemoryCache cache = new(new MemoryCacheOptions());

    /// <summary>
    /// Stores the item with no expiry, replacing any entry under the key.
    /// </summary>
    public void Add<T>(string key, T item) => cache.Set(key, item);

    public void Add<T>(string key, T item, DateTimeOffset absoluteExpiration) => cache.Set(key, item, absoluteExpiration);

    /// <summary>
    /// The entry expires after going unread for the given span; each read pushes the deadline out.
    /// </summary>
    public void Add<T>(string key, T item, TimeSpan slidingExpiration) => cache.Set(key, item, new MemoryCacheEntryOptions { SlidingExpiration = slidingExpiration });

    /// <summary>
    /// A missing key gives default(T), such as null or 0. A stored default value therefore cannot
    /// be told apart from a missing key.
    /// </summary>
    public T Get<T>(string key) => cache.TryGetValue(key, out T item) ? item : default;

    public Task<T> GetAsync<T>(string key) => Task.FromResult(Get<T>(key));

    /// <summary>
    /// On a miss, the factory runs and its result is stored with no expiry. On a hit, the factory
    /// is not called.
    /// </summary>
    public T GetOrAdd<T>(string key, Func<T> addItemFactory) => cache.GetOrCreate(key, _ => addItemFactory());

    /// <summary>
    /// The expiry is set on the new entry before the factory runs, so it applies only when a value
    /// is created, not on hits.
    /// </summary>
    public T GetOrAdd<T>(string key, Func<T> addItemFactory, DateTimeOffset absoluteExpiration) =>
        cache.GetOrCreate(key, e => { e.AbsoluteExpiration = absoluteExpiration; return addItemFactory(); });

    public T GetOrAdd<T>(string key, Func<T> addItemFactory, TimeSpan slidingExpiration) =>
        cache.GetOrCreate(key, e => { e.SlidingExpiration = slidingExpiration; return addItemFactory(); });

    /// <summary>
    /// The awaited result is stored, not the task.
    /// </summary>
    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory) => cache.GetOrCreateAsync(key, _ => addItemFactory());

    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, DateTimeOffset expires) =>
        cache.GetOrCreateAsync(key, e => { e.AbsoluteExpiration = expires; return addItemFactory(); });

    public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> addItemFactory, TimeSpan slidingExpiration) =>
        cache.GetOrCreateAsync(key, e => { e.SlidingExpiration = slidingExpiration; return addItemFactory(); });

    public void Remove(string key) => cache.Remove(key);
}

/// <summary>Phone numbers in E.164, checked with libphonenumber. An empty number stays empty (null).</summary>
public class PhoneValidator : IPhoneValidator
{
    /// <summary>
    /// One shared instance of the libphonenumber utility serves all validators.
    /// </summary>
    private static readonly PhoneNumberUtil Util = PhoneNumberUtil.GetInstance();

    public string NormalizeAndValidateE164(string e164PhoneNumber)
    {
        // Null, empty or whitespace input returns null instead of raising an error.
        if (string.IsNullOrWhiteSpace(e164PhoneNumber))
            return null;
        var number = Parse(e164PhoneNumber);
        // Numbers that parse but cannot exist are rejected here.
        if (!Util.IsValidNumber(number))
            throw new ArgumentException($"{e164PhoneNumber} is not a valid phone number.", nameof(e164PhoneNumber));
        // Returns the canonical form: a + followed by digits, with spaces and punctuation removed.
        return Util.Format(number, PhoneNumberFormat.E164);
    }

    /// <summary>
    /// Returns the number's region code, for example "US". Unparsable input throws
    /// ArgumentException through Parse.
    /// </summary>
    public string GetCountry(string e164PhoneNumber) => Util.GetRegionCodeForNumber(Parse(e164PhoneNumber));

    /// <summary>
    /// Returns the calling code as text; region "US" gives "1".
    /// </summary>
    public string GetCountryCodeForRegion(string regionCode) => Util.GetCountryCodeForRegion(regionCode).ToString();

    public void ValidateCountry(string e164PhoneNumber, IEnumerable<string> allowedCountries)
    {
        var country = GetCountry(e164PhoneNumber);
        // Matches case-insensitively against the allowed list, so "us" permits a number whose
        // region is "US".
        if (!allowedCountries.Contains(country, StringComparer.OrdinalIgnoreCase))
            throw new ArgumentException($"Phone numbers of {country} are not allowed.", nameof(e164PhoneNumber));
    }

    private static PhoneNumber Parse(string e164PhoneNumber)
    {
        try
        {
            // Parsing uses no default region, so only numbers written in international form with a
            // leading + can parse. A national number without + fails.
            return Util.Parse(e164PhoneNumber, null);
        }
        catch (NumberParseException e)
        {
            // NumberParseException is rewrapped so callers see ArgumentException, the same
            // exception as for invalid numbers.
            throw new ArgumentException($"{e164PhoneNumber} is not a valid phone number.", nameof(e164PhoneNumber), e);
        }
    }
}

/// <summary>AES (CBC) under the key Insights:StringEncryptor:Key; the text travels as URL-safe base64 of IV and cipher.</summary>
public class StringEncryptor : IStringEncryptor
{
    private readonly byte[] key;

    public StringEncryptor(IConfiguration configuration)
    {
        var secret = configuration["Insights:StringEncryptor:Key"];
        // Construction fails when the setting is missing or empty.
        if (string.IsNullOrEmpty(secret))
            throw new InvalidOperationException("Insights:StringEncryptor:Key is not set.");
        // SHA-256 of the UTF-8 secret always yields 32 bytes, so a secret of any length gives an
        // AES-256 key.
        key = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
    }

    public string Encrypt(string text)
    {
        using var aes = Aes.Create();
        aes.Key = key;
        // Aes.Create supplies a fresh random 16-byte IV on every call, so the same text encrypts
        // differently each time. PKCS7 padding is the default, so the cipher is always whole
        // 16-byte blocks.
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
        // Output is the IV followed by the cipher, in Base64 with + and / replaced by - and _ and
        // the padding removed. Example: 5 ASCII characters give one 16-byte block, 32 bytes with
        // the IV, 44 Base64 characters, and 43 after the single = is trimmed.
        return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    public string Decrypt(string encryptedText)
    {
        try
        {
            var base64 = encryptedText.Replace('-', '+').Replace('_', '/');
            // Pads back to a multiple of four: 43 characters get one =, 42 get two, and 44 get
            // none.
            var bytes = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
            using var aes = Aes.Create();
            aes.Key = key;
            // The first 16 bytes are the IV and the rest is the cipher, matching Encrypt.
            return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
        }
        catch (Exception e) when (e is FormatException or CryptographicException or ArgumentException)
        {
            // Bad Base64, a padding error, or input too short to hold an IV all surface as this
            // one ArgumentException.
            throw new ArgumentException("The encrypted text cannot be read.", nameof(encryptedText), e);
        }
    }
}

/// <summary>IANA time zones, as the system knows them.</summary>
public class IANATimeZones : IIANATimeZones
{
    public TimeZoneInfo GetWindowsTimeZone(string timeZoneId)
    {
        ValidateId(timeZoneId);
        // Looks up the system zone by the id, once it has been validated.
        return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
    }

    public void ValidateId(string timeZoneId)
    {
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(timeZoneId, nameof(timeZoneId));
        // The id must name a system zone that has an IANA id. A Windows-style id that the system
        // still finds fails here, because HasIanaId is false for it.
        if (!TimeZoneInfo.TryFindSystemTimeZoneById(timeZoneId, out var zone) || !zone.HasIanaId)
            throw new ArgumentException($"{timeZoneId} is not an IANA time zone.", nameof(timeZoneId));
    }
}

public class AdvancedMath : IAdvancedMath
{
    /// <summary>
    /// Median and mean both come from MathNet.Numerics, which enumerates the input itself.
    /// </summary>
    public double GetMedian(IEnumerable<double> numbers) => numbers.Median();

    public double GetMean(IEnumerable<double> enumerable) => enumerable.Mean();
}

public class JsonCloner : IJsonCloner
{
    /// <summary>
    /// Makes a deep copy by a JSON round trip with Newtonsoft defaults. Only serialised members
    /// survive, and null gives default.
    /// </summary>
    public T Clone<T>(T obj) => obj == null ? default : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
}

public class JsonMapper : IJsonMapper
{
    /// <summary>
    /// Converts between types by matching JSON member names. Members without a counterpart in the
    /// target type are dropped.
    /// </summary>
    public TResult Map<TResult, TSource>(TSource obj) => obj == null ? default : JsonConvert.DeserializeObject<TResult>(JsonConvert.SerializeObject(obj));

    /// <summary>
    /// Compares the JSON trees, so objects of different types with the same serialised members are
    /// equal. Two nulls are equal; a null and a non-null value are not.
    /// </summary>
    public bool CompareEqual(object objectA, object objectB) =>
        JToken.DeepEquals(objectA == null ? JValue.CreateNull() : JToken.FromObject(objectA), objectB == null ? JValue.CreateNull() : JToken.FromObject(objectB));
}
