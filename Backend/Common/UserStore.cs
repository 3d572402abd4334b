// Stand-in for the sign-in service's user store (Auth0 behind CloudCore's user infrastructure): users in memory,
// each password kept only as a salted PBKDF2 hash.
using System.Security.Cryptography;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Common;

/// <summary>The sign-in users (documents Users/{id}) and their password hashes.</summary>
public class UserStore : DocumentStore
{
    private readonly Dictionary<string, (byte[] Salt, byte[] Hash)> passwords = new();

    public void SetPassword(string userId, string password)
    {
        if (string.IsNullOrEmpty(password))
            return;
        var salt = RandomNumberGenerator.GetBytes(16);
        lock (passwords)
            passwords[userId] = (salt, Hash(password, salt));
    }

    public bool CheckPassword(string userId, string password)
    {
        (byte[] Salt, byte[] Hash) stored;
        lock (passwords)
            if (password == null || !passwords.TryGetValue(userId, out stored))
                return false;
        return CryptographicOperations.FixedTimeEquals(stored.Hash, Hash(password, stored.Salt));
    }

    private static byte[] Hash(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
}
