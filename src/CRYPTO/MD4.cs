/*
 * Computes MD4 on top of BlockHashAlgorithm. resetState loads the four chaining words.
 * processBlock runs three rounds of sixteen steps on one 64-byte block and adds the result back
 * into the state. getDigest returns the bytes of the state words in array order.
 */
namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// MD4 message digest (RFC 1320).
    /// </summary>
    public sealed class MD4 : BlockHashAlgorithm
    {
        private readonly uint[] state = new uint[4];
        private readonly uint[] x     = new uint[16];

        // ======================================================

        public MD4() : base(128, 0x80, false)
        {
            Initialize();
        }

        public static new MD4 Create()
        {
            return new MD4();
        }

        // ======================================================

        protected override void resetState()
        {
            state[0] = 0x67452301;
            state[1] = 0xEFCDAB89;
            state[2] = 0x98BADCFE;
            state[3] = 0x10325476;
        }

        // ======================================================

        protected override void processBlock(byte[] data, int offset)
        {
            // The 64 block bytes become the sixteen message words x, which all three rounds read.
            Buffer.BlockCopy(data, offset, x, 0, 64);
            uint a = state[0], b = state[1], c = state[2], d = state[3];

            for (int i = 0; i < 16; i += 4)
            {
                a = rol(a + ((b & c) | (~b & d)) + x[i    ],  3);
                d = rol(d + ((a & b) | (~a & c)) + x[i + 1],  7);
                c = rol(c + ((d & a) | (~d & b)) + x[i + 2], 11);
                b = rol(b + ((c & d) | (~c & a)) + x[i + 3], 19);
            }

            // Round two takes the words by column (i, i+4, i+8, i+12), so i from 0 to 3 covers all
            // sixteen.
            for (int i = 0; i < 4; i++)
            {
                a = rol(a + ((b & c) | (b & d) | (c & d)) + x[i     ] + 0x5A827999,  3);
                d = rol(d + ((a & b) | (a & c) | (b & c)) + x[i +  4] + 0x5A827999,  5);
                c = rol(c + ((d & a) | (d & b) | (a & b)) + x[i +  8] + 0x5A827999,  9);
                b = rol(b + ((c & d) | (c & a) | (d & a)) + x[i + 12] + 0x5A827999, 13);
            }

            for (int j = 0; j < 4; j++)
            {
                // Maps j = 0, 1, 2, 3 to i = 0, 2, 1, 3, so round three reads the words in the
                // order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15.
                int i = (j & 1) * 2 + (j >> 1);
                a = rol(a + (b ^ c ^ d) + x[i     ] + 0x6ED9EBA1,  3);
                d = rol(d + (a ^ b ^ c) + x[i +  8] + 0x6ED9EBA1,  9);
                c = rol(c + (d ^ a ^ b) + x[i +  4] + 0x6ED9EBA1, 11);
                b = rol(b + (c ^ d ^ a) + x[i + 12] + 0x6ED9EBA1, 15);
            }

            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;
        }

        // ======================================================

        protected override byte[] getDigest()
        {
            return littleEndian(state, 16);
        }
    }
}
