/*
 * Computes SHA-0 on top of BlockHashAlgorithm, which is set here for big-endian length padding.
 * processBlock reads the block as sixteen big-endian words, expands them to 80 by xor alone, runs
 * 80 steps in four groups of 20, and adds the five working words into the state. getDigest writes
 * those words big-endian.
 */
namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// SHA-0: SHA-1 (FIPS 180) without the one-bit rotation in its message schedule.
    /// </summary>
    public sealed class SHA0 : BlockHashAlgorithm
    {
        private readonly uint[] state = new uint[5];
        private readonly uint[] w     = new uint[80];

        // ======================================================

        public SHA0() : base(160, 0x80, true)
        {
            Initialize();
        }

        public static new SHA0 Create()
        {
            return new SHA0();
        }

        // ======================================================

        protected override void resetState()
        {
            state[0] = 0x67452301;
            state[1] = 0xEFCDAB89;
            state[2] = 0x98BADCFE;
            state[3] = 0x10325476;
            state[4] = 0xC3D2E1F0;
        }

        // ======================================================

        protected override void processBlock(byte[] data, int offset)
        {
            for (int i = 0; i < 16; i++, offset += 4)
                w[i] = (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
            // Each later word is the xor of four earlier words, with no rotation of the result.
            for (int i = 16; i < 80; i++)
                w[i] = w[i - 3] ^ w[i - 8] ^ w[i - 14] ^ w[i - 16];

            uint a = state[0], b = state[1], c = state[2], d = state[3], e = state[4];

            for (int i = 0; i < 80; i++)
            {
                uint f;
                // Each group of 20 steps has its own function and constant, folded together into
                // f.
                if      (i < 20) f = ((b & c) | (~b & d)) + 0x5A827999;
                else if (i < 40) f = (b ^ c ^ d) + 0x6ED9EBA1;
                else if (i < 60) f = ((b & c) | (b & d) | (c & d)) + 0x8F1BBCDC;
                else             f = (b ^ c ^ d) + 0xCA62C1D6;

                uint t = rol(a, 5) + f + e + w[i];
                e = d; d = c; c = rol(b, 30); b = a; a = t;
            }

            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;
            state[4] += e;
        }

        // ======================================================

        protected override byte[] getDigest()
        {
            byte[] digest = new byte[20];
            for (int i = 0; i < 20; i++)
                digest[i] = (byte)(state[i >> 2] >> (24 - 8 * (i & 3)));
            return digest;
        }
    }
}
