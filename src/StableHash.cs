namespace ExtractionRandomizerPlus;

internal static class StableHash
{
    /// <summary>
    /// djb2-style (XOR variant) hash over the seed string, used to seed System.Random so every
    /// client and every game restart agree. string.GetHashCode() is not guaranteed to be stable
    /// across processes, which would silently make clients disagree.
    /// </summary>
    internal static int Of(string value)
    {
        // The key is hashed as UTF-16 chars; changing the key format changes every seed.
        uint hash = 5381;
        for (int i = 0; i < value.Length; i++)
        {
            hash = ((hash << 5) + hash) ^ value[i];
        }
        // Masking the sign bit keeps the seed non-negative and the same on every platform.
        return (int)(hash & int.MaxValue);
    }
}
