/*
 * Computes Tiger with 192-bit output on top of BlockHashAlgorithm, padding with 0x01 and a
 * little-endian length. The static constructor builds the four 256-entry S-boxes in T once for all
 * instances. It runs compress on a fixed 64-byte ASCII seed while T is still being filled, and it
 * finishes before any instance can hash. compress runs three passes of eight rounds over the three
 * 64-bit chaining words, reschedules the eight message words between passes, and ends with a
 * feed-forward of the input words.
 */
#region Using Directives

using System.Text;

#endregion

namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// Tiger/192 of Anderson and Biham; its S-boxes are generated as the authors define them.
    /// </summary>
    public sealed class TIGER : BlockHashAlgorithm
    {
        /// <summary>
        /// Four S-boxes of 256 entries each, at offsets 0, 256, 512 and 768.
        /// </summary>
        private static readonly ulong[] T = new ulong[1024];
        private readonly ulong[] state = new ulong[3];

        // ======================================================

        static TIGER()
        {
            // Every byte of entry i starts as i & 255, so each byte column of each box starts as
            // the identity on 0..255.
            for (int i = 0; i < 1024; i++)
                T[i] = 0x0101010101010101UL * (ulong)(i & 255);

            ulong[] s   = new ulong[3];
            byte[] seed = Encoding.ASCII.GetBytes("Tiger - A Fast New Hash Function, by Ross Anderson and Eli Biham");
            // abc starts at 2, so the very first step compresses the seed and then picks word 0.
            int abc     = 2;

            setInitialValue(s);
            for (int pass = 0; pass < 5; pass++)
                for (int i = 0; i < 256; i++)
                    for (int sb = 0; sb < 1024; sb += 256)
                    {
                        if (++abc == 3)
                        {
                            abc = 0;
                            compress(s, seed, 0);
                        }

                        // Each byte column of entry sb + i is swapped with the same column of an
                        // entry chosen by a byte of s[abc]. Swapping keeps every column of every
                        // box a permutation of 0..255.
                        for (int col = 0; col < 64; col += 8)
                        {
                            int j      = sb + (int)((s[abc] >> col) & 0xFF);
                            ulong mask = 0xFFUL << col;
                            ulong u    = T[sb + i] & mask;
                            T[sb + i]  = (T[sb + i] & ~mask) | (T[j] & mask);
                            T[j]       = (T[j] & ~mask) | u;
                        }
                    }
        }

        // ======================================================

        public TIGER() : base(192, 0x01, false)
        {
            Initialize();
        }

        public static new TIGER Create()
        {
            return new TIGER();
        }

        // ======================================================

        private static void setInitialValue(ulong[] s)
        {
            s[0] = 0x0123456789ABCDEF;
            s[1] = 0xFEDCBA9876543210;
            s[2] = 0xF096A5B4C3B2E187;
        }

        protected override void resetState()
        {
            setInitialValue(state);
        }

        // ======================================================

        private static void compress(ulong[] s, byte[] data, int offset)
        {
            ulong[] x = new ulong[8];
            Buffer.BlockCopy(data, offset, x, 0, 64);
            ulong aa = s[0], bb = s[1], cc = s[2];

            for (int pass = 0; pass < 3; pass++)
            {
                if (pass > 0)
                    keySchedule(x);

                for (int r = 0; r < 8; r++)
                {
                    // The roles of the three words rotate each round and carry on across passes:
                    // pass 0 starts at a, b, c = 0, 1, 2, and pass 1 starts at 2, 0, 1.
                    int a = (r + 3 - pass) % 3, b = (r + 4 - pass) % 3, c = (r + 5 - pass) % 3;
                    ulong v = s[c] ^= x[r];
                    s[a] -= T[(int)(v & 0xFF)] ^ T[256 + (int)((v >> 16) & 0xFF)] ^ T[512 + (int)((v >> 32) & 0xFF)] ^ T[768 + (int)((v >> 48) & 0xFF)];
                    s[b] += T[768 + (int)((v >> 8) & 0xFF)] ^ T[512 + (int)((v >> 24) & 0xFF)] ^ T[256 + (int)((v >> 40) & 0xFF)] ^ T[(int)(v >> 56)];
                    // The multiplier is 5, 7 and 9 in passes 0, 1 and 2.
                    s[b] *= (ulong)(5 + 2 * pass);
                }
            }

            s[0] ^= aa;
            s[1] -= bb;
            s[2] += cc;
        }

        // ======================================================

        private static void keySchedule(ulong[] x)
        {
            x[0] -= x[7] ^ 0xA5A5A5A5A5A5A5A5;
            x[1] ^= x[0];
            x[2] += x[1];
            x[3] -= x[2] ^ (~x[1] << 19);
            x[4] ^= x[3];
            x[5] += x[4];
            x[6] -= x[5] ^ (~x[4] >> 23);
            x[7] ^= x[6];
            x[0] += x[7];
            x[1] -= x[0] ^ (~x[7] << 19);
            x[2] ^= x[1];
            x[3] += x[2];
            x[4] -= x[3] ^ (~x[2] >> 23);
            x[5] ^= x[4];
            x[6] += x[5];
            x[7] -= x[6] ^ 0x0123456789ABCDEF;
        }

        // ======================================================

        protected override void processBlock(byte[] data, int offset)
        {
            compress(state, data, offset);
        }

        // ======================================================

        protected override byte[] getDigest()
        {
            return littleEndian(state, 24);
        }
    }
}
