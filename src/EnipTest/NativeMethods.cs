namespace EnipTest
{
    public static class NativeMethods
    {
        /// <summary>
        /// A 32-bit FNV-1a hash of the text's UTF-16 code units: the same in every process, unlike
        /// string.GetHashCode.
        /// </summary>
        public static int GetHashCode32(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ (byte)c) * 16777619;
                hash = (hash ^ (byte)(c >> 8)) * 16777619;
            }
            return (int)hash;
        }
    }
}
