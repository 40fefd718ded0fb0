namespace EnipTest
{
    public static class NativeMethods
    {
        /// <summary>
        /// A 32-bit FNV-1a hash of the lower-cased text's UTF-16 code units: the same in every
        /// process, unlike string.GetHashCode, and case-blind, so "COM3" and "com3" match.
        /// </summary>
        public static int GetHashCode32(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text.ToLowerInvariant())
            {
                hash = (hash ^ (byte)c) * 16777619;
                hash = (hash ^ (byte)(c >> 8)) * 16777619;
            }
            return (int)hash;
        }
    }
}
