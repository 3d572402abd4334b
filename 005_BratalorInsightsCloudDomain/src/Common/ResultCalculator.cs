/*
 * Turns a pair of signatures into a repeatable number in [0, 1). The MD5 hex of
 * "clientSignature:signature" is parsed back into 16 bytes, and two 32-bit seeds are read from
 * offsets 0 and 8. Each seed fills and scrambles a subtractive generator table that yields one
 * value, and the two values are averaged.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class ResultCalculator
{
public static double Calculate(string clientSignature, string signature)
{
var bytes = HexHelper.StringToByteArray(Md5Hasher.GetHash($"{clientSignature}:{signature}"));
if (bytes.Length != 16)
{
throw new InvalidOperationException("bytes.Length must equal 16");
}

var seed1 = BitConverter.ToInt32(bytes, 0);
var seed2 = BitConverter.ToInt32(bytes, 8);

var result1 = GetParital(seed1);
var result2 = GetParital(seed2);

return (result1 + result2) / 2.0;
}

public static double GetParital(int seed)
{
const int MBIG = int.MaxValue;
const int MSEED = 161803398;

int[] piSeedArray = new int[56];
int piSeedArrayIndex, i, mj, mk;

// Initialize our Seed array.
// This algorithm comes from Numerical Recipes in C (2nd Ed.)
int seedConst = (seed == int.MinValue) ? int.MaxValue : Math.Abs(seed);
mj = MSEED - seedConst;
piSeedArray[55] = mj;
mk = 1;

for (i = 1; i < 55; i++)
{
piSeedArrayIndex = (21 * i) % 55; // Gets the next index
piSeedArray[piSeedArrayIndex] = mk; // Assigns the proper seed to its array position
mk = mj - mk;
if (mk < 0)
{
mk += MBIG;
}

mj = piSeedArray[piSeedArrayIndex];
}

// Second pass: scrambling
for (int k = 1; k < 5; k++)
{
for (int z = 1; z < 56; z++)
{
piSeedArray[z] -= piSeedArray[1 + ((z + 30) % 55)];
if (piSeedArray[z] < 0)
{
piSeedArray[z] += MBIG;
}
}
}

int inext = 0;
int inextp = 21;

// Only one value is drawn: inext becomes 1 and inextp becomes 22, so the result is table[1] minus
// table[22], brought back into range by adding MBIG.
if (++inext >= 56)
{
inext = 1;
}

if (++inextp >= 56)
{
inextp = 1;
}

mj = piSeedArray[inext] - piSeedArray[inextp];

// Lowering MBIG by one keeps the final division strictly below 1.
if (mj == MBIG)
{
mj--;
}

if (mj < 0)
{
mj += MBIG;
}

piSeedArray[inext] = mj;

return mj * (1.0 / MBIG);
}
}
}
