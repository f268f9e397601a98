/*
 * Supplies the buffering and final padding for hashes over 64-byte blocks, while subclasses supply
 * the initial state, the compression and the digest layout through three abstract methods.
 * HashCore passes each full block to processBlock, and count tracks every byte taken. HashFinal
 * pushes its padding through HashCore before reading the digest. The constructor does not reset
 * the state, so each subclass constructor calls Initialize.
 */
namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// Buffering and padding shared by the hashes of 64-byte blocks that end
    /// their padding with the 64-bit bit count (MD4, RIPEMD128, SHA0, TIGER).
    /// </summary>
    public abstract class BlockHashAlgorithm : HashAlgorithm
    {
        private readonly byte[] block = new byte[64];
        private readonly byte padByte;
        private readonly bool bigEndian;
        /// <summary>
        /// Total bytes hashed so far; its low six bits tell how many bytes sit in block waiting for
        /// a full block.
        /// </summary>
        private ulong count;

        // ======================================================

        protected BlockHashAlgorithm(int hashSize, byte padByte, bool bigEndian)
        {
            HashSizeValue  = hashSize;
            this.padByte   = padByte;
            this.bigEndian = bigEndian;
        }

        // ======================================================

        public override void Initialize()
        {
            count = 0;
            resetState();
        }

        // ======================================================

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            while (cbSize > 0)
            {
                int used = (int)(count & 63);
                int n    = Math.Min(64 - used, cbSize);

                // n reaches 64 only when used is 0, so an aligned whole block is compressed
                // straight from the caller's array without copying.
                if (n == 64)
                    processBlock(array, ibStart);
                else
                {
                    Buffer.BlockCopy(array, ibStart, block, used, n);
                    if (used + n == 64)
                        processBlock(block, 0);
                }

                count   += (ulong)n;
                ibStart += n;
                cbSize  -= n;
            }
        }

        // ======================================================

        protected override byte[] HashFinal()
        {
            ulong bits = count << 3;
            int used   = (int)(count & 63);
            // For "abc", used is 3 and the pad is 61 bytes, which ends the input at 64. With used
            // at 60 the eight-byte length would not fit, so the pad is 68 bytes and ends the input
            // at 128.
            byte[] pad = new byte[(used < 56 ? 64 : 128) - used];

            pad[0] = padByte;
            for (int i = 0; i < 8; i++)
                pad[bigEndian ? pad.Length - 1 - i : pad.Length - 8 + i] = (byte)(bits >> (8 * i));

            HashCore(pad, 0, pad.Length);
            return getDigest();
        }

        // ======================================================

        protected static uint rol(uint value, int bits)
        {
            return (value << bits) | (value >> (32 - bits));
        }

        // ======================================================

        protected static byte[] littleEndian(Array state, int length)
        {
            byte[] digest = new byte[length];
            Buffer.BlockCopy(state, 0, digest, 0, length);
            return digest;
        }

        // ======================================================

        protected abstract void resetState();
        protected abstract void processBlock(byte[] data, int offset);
        protected abstract byte[] getDigest();
    }
}
