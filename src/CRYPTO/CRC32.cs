/*
 * Computes the table-driven reflected CRC-32. The static constructor fills one 256-entry table
 * shared by all instances, HashCore folds each byte in through it, and HashFinal inverts the
 * register and returns it as four bytes.
 */
namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// The common CRC-32 (reflected polynomial 0xEDB88320), digest most significant byte first.
    /// </summary>
    public sealed class CRC32 : HashAlgorithm
    {
        private static readonly uint[] table = new uint[256];
        private uint crc;

        // ======================================================

        static CRC32()
        {
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
        }

        // ======================================================

        public CRC32()
        {
            HashSizeValue = 32;
            // Initialize loads the all-ones start value that HashCore builds on.
            Initialize();
        }

        public static new CRC32 Create()
        {
            return new CRC32();
        }

        // ======================================================

        public override void Initialize()
        {
            crc = 0xFFFFFFFF;
        }

        // ======================================================

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int i = ibStart; i < ibStart + cbSize; i++)
                crc = table[(crc ^ array[i]) & 0xFF] ^ (crc >> 8);
        }

        // ======================================================

        protected override byte[] HashFinal()
        {
            uint value = ~crc;
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
