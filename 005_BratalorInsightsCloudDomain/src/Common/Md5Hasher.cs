using System;
using System.Security.Cryptography;
using System.Text;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class Md5Hasher
{
/// <summary>
/// Returns 32 lowercase hex characters for the UTF-8 bytes of the input.
/// </summary>
public static string GetHash(string input)
{
using (var md5Hash = MD5.Create())
{
// Convert the input string to a byte array and compute the hash.
byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

// Create a new Stringbuilder to collect the bytes
// and create a string.
var sBuilder = new StringBuilder();

// Loop through each byte of the hashed data
// and format each one as a hexadecimal string.
for (int i = 0; i < data.Length; i++)
{
sBuilder.Append(data[i].ToString("x2"));
}

// Return the hexadecimal string.
return sBuilder.ToString();
}
}
}
}
