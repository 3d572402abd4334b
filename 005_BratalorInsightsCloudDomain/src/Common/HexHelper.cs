/*
 * Parses a hex string two characters per byte, with the high digit first.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class HexHelper
{
public static byte[] StringToByteArray(string hex)
{
if (hex.Length % 2 == 1)
{
throw new Exception("The binary key cannot have an odd number of digits");
}

byte[] arr = new byte[hex.Length >> 1];
for (int i = 0; i < hex.Length >> 1; ++i)
{
arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
}

return arr;
}

public static int GetHexVal(char hex)
{
int val = hex;

// Codes below 58 lose 48 and the rest lose 55, so '7' gives 7 and 'F' gives 15.
return val - (val < 58 ? 48 : 55);
}
}
}
