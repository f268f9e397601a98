/*
 * Computes RIPEMD-128 on top of BlockHashAlgorithm. processBlock starts two copies of the four
 * chaining words and runs 64 steps on each. The left line takes its word order, shifts and
 * constants from RL, SL and KL, and the right line takes them from RR, SR and KR. Both results are
 * then mixed into the state. The two lines use the four boolean functions of f in opposite order.
 */
namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// RIPEMD-128 of Dobbertin, Bosselaers and Preneel: two parallel lines of four 16-step rounds.
    /// </summary>
    public sealed class RIPEMD128 : BlockHashAlgorithm
    {
        #region Constants

        /// <summary>
        /// Word index for each of the 64 steps of the left line, sixteen steps per round.
        /// </summary>
        private static readonly byte[] RL =
        {
             0,  1,  2,  3,  4,  5,  6,  7,  8,  9, 10, 11, 12, 13, 14, 15,
             7,  4, 13,  1, 10,  6, 15,  3, 12,  0,  9,  5,  2, 14, 11,  8,
             3, 10, 14,  4,  9, 15,  8,  1,  2,  7,  0,  6, 13, 11,  5, 12,
             1,  9, 11, 10,  0,  8, 12,  4, 13,  3,  7, 15, 14,  5,  6,  2
        };

        private static readonly byte[] RR =
        {
             5, 14,  7,  0,  9,  2, 11,  4, 13,  6, 15,  8,  1, 10,  3, 12,
             6, 11,  3,  7,  0, 13,  5, 10, 14, 15,  8, 12,  4,  9,  1,  2,
            15,  5,  1,  3,  7, 14,  6,  9, 11,  8, 12,  2, 10,  0,  4, 13,
             8,  6,  4,  1,  3, 11, 15,  0,  5, 12,  2, 13,  9,  7, 10, 14
        };

        /// <summary>
        /// Rotation amounts per step for the left line; SR plays the same part for the right line.
        /// </summary>
        private static readonly byte[] SL =
        {
            11, 14, 15, 12,  5,  8,  7,  9, 11, 13, 14, 15,  6,  7,  9,  8,
             7,  6,  8, 13, 11,  9,  7, 15,  7, 12, 15,  9, 11,  7, 13, 12,
            11, 13,  6,  7, 14,  9, 13, 15, 14,  8, 13,  6,  5, 12,  7,  5,
            11, 12, 14, 15, 14, 15,  9,  8,  9, 14,  5,  6,  8,  6,  5, 12
        };

        private static readonly byte[] SR =
        {
             8,  9,  9, 11, 13, 15, 15,  5,  7,  7,  8, 11, 14, 14, 12,  6,
             9, 13, 15,  7, 12,  8,  9, 11,  7,  7, 12,  7,  6, 15, 13, 11,
             9,  7, 15, 11,  8,  6,  6, 14, 12, 13,  5, 14, 13, 13,  7,  5,
            15,  5,  8, 11, 14, 14,  6, 14,  6,  9, 12,  9, 12,  5, 15,  8
        };

        /// <summary>
        /// One additive constant per round, indexed by j &gt;&gt; 4.
        /// </summary>
        private static readonly uint[] KL = { 0x00000000, 0x5A827999, 0x6ED9EBA1, 0x8F1BBCDC };
        private static readonly uint[] KR = { 0x50A28BE6, 0x5C4DD124, 0x6D703EF3, 0x00000000 };

        #endregion

        private readonly uint[] state = new uint[4];
        private readonly uint[] x     = new uint[16];

        // ======================================================

        public RIPEMD128() : base(128, 0x80, false)
        {
            Initialize();
        }

        public static new RIPEMD128 Create()
        {
            return new RIPEMD128();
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

        private static uint f(int round, uint x, uint y, uint z)
        {
            // Rounds 0 to 2 select the first three functions and any other value selects the last.
            // The right line passes 3 - round, so its round 0 uses the last function.
            switch (round)
            {
                case 0:  return x ^ y ^ z;
                case 1:  return (x & y) | (~x & z);
                case 2:  return (x | ~y) ^ z;
                default: return (x & z) | (y & ~z);
            }
        }

        // ======================================================

        protected override void processBlock(byte[] data, int offset)
        {
            Buffer.BlockCopy(data, offset, x, 0, 64);
            uint al = state[0], bl = state[1], cl = state[2], dl = state[3];
            uint ar = al, br = bl, cr = cl, dr = dl;

            for (int j = 0; j < 64; j++)
            {
                // Steps 0 to 15 are round 0, steps 16 to 31 are round 1, and so on.
                int round = j >> 4;

                uint t = rol(al + f(round, bl, cl, dl) + x[RL[j]] + KL[round], SL[j]);
                // The registers shift one place each step: B takes the new value and A takes the
                // old D.
                al = dl; dl = cl; cl = bl; bl = t;

                t = rol(ar + f(3 - round, br, cr, dr) + x[RR[j]] + KR[round], SR[j]);
                ar = dr; dr = cr; cr = br; br = t;
            }

            // state[0] is overwritten first but is still needed for state[3], so its old value is
            // kept in h0.
            uint h0  = state[0];
            state[0] = state[1] + cl + dr;
            state[1] = state[2] + dl + ar;
            state[2] = state[3] + al + br;
            state[3] = h0       + bl + cr;
        }

        // ======================================================

        protected override byte[] getDigest()
        {
            return littleEndian(state, 16);
        }
    }
}
