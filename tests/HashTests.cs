/*
 * Checks the six hash classes with xUnit. The tests cover known digests for multi-block inputs, a
 * million-byte input streamed through CryptoStream, and Initialize discarding a partly hashed
 * message. create maps a name to a fresh instance, and hash and hex produce uppercase hex without
 * dashes.
 */
#region Using Directives

using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Custom;
using Xunit;

#endregion

namespace Tests
{
    public class HashTests
    {
        /// <summary>
        /// Eighty bytes, so each 64-byte-block hash processes one block straight from the input and
        /// a second block holding the last 16 bytes plus padding.
        /// </summary>
        private const string DIGITS = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";

        // ======================================================

        private static HashAlgorithm create(string name)
        {
            // Any name not listed falls to the default and gets a TIGER instance.
            switch (name)
            {
                case "CRC32":     return CRC32.Create();
                case "MD2":       return MD2.Create();
                case "MD4":       return MD4.Create();
                case "RIPEMD128": return RIPEMD128.Create();
                case "SHA0":      return SHA0.Create();
                default:          return TIGER.Create();
            }
        }

        private static string hash(HashAlgorithm prov, string text)
        {
            // ComputeHash runs HashCore on the whole input and then HashFinal.
            return hex(prov.ComputeHash(Encoding.ASCII.GetBytes(text)));
        }

        private static string hex(byte[] value)
        {
            return System.BitConverter.ToString(value).Replace("-", string.Empty);
        }

        // ======================================================

        // Vectors longer than one block: those of Testing.cs where it has one, else RFC 1320's
        // and the RIPEMD authors' for the eight times repeated "1234567890".
        [Theory]
        [InlineData("CRC32",     "The quick brown fox jumps over the lazy dog", "414FA339")]
        [InlineData("MD2",       "The quick brown fox jumps over the lazy dog", "03D85A0D629D2C442E987525319FC471")]
        [InlineData("MD4",       DIGITS, "E33B4DDC9C38F2199C3E7B164FCC0536")]
        [InlineData("RIPEMD128", DIGITS, "3F45EF194732C2DBB2C4A2C769795FA3")]
        [InlineData("SHA0",      DIGITS, "4AA29D14D171522ECE47BEE8957E35A41F3E9CFF")]
        [InlineData("TIGER",     DIGITS, "1C14795529FD9F207A958F84C52F11E887FA0CABDFD91BFD")]
        public void ComputeHashGivesPublishedDigest(string name, string text, string digest)
        {
            Assert.Equal(digest, hash(create(name), text));
        }

        // ======================================================

        // A million 'a' written as HashTest writes its M1 STREAM vectors: 1000-byte pieces,
        // which cross the block boundaries at changing offsets.
        [Theory]
        [InlineData("CRC32",     "DC25BFBC")]
        [InlineData("MD2",       "8C0A09FF1216ECAF95C8130953C62EFD")]
        [InlineData("MD4",       "BBCE80CC6BB65E5C6745E30D4EECA9A4")]
        [InlineData("RIPEMD128", "4A7F5723F954EBA1216C9D8F6320431F")]
        [InlineData("SHA0",      "3232AFFA48628A26653B5AAA44541FD90D690603")]
        [InlineData("TIGER",     "6DB0E2729CBEAD93D715C6A7D36302E9B3CEE0D2BC314B41")]
        public void CryptoStreamInPiecesGivesMillionADigest(string name, string digest)
        {
            HashAlgorithm prov = create(name);
            byte[] data = Encoding.ASCII.GetBytes(new string('a', 1000));

            prov.Initialize();
            // Stream.Null discards whatever passes through, which leaves the digest in prov.Hash.
            CryptoStream cryptoStream = new CryptoStream(Stream.Null, prov, CryptoStreamMode.Write);
            for (int j = 1; j <= 1000; j++)
                cryptoStream.Write(data, 0, data.Length);
            // FlushFinalBlock runs the final transform, which calls HashFinal and sets Hash.
            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();

            Assert.Equal(digest, hex(prov.Hash));
        }

        // ======================================================

        [Theory]
        [InlineData("CRC32")]
        [InlineData("MD2")]
        [InlineData("MD4")]
        [InlineData("RIPEMD128")]
        [InlineData("SHA0")]
        [InlineData("TIGER")]
        public void InitializeDropsUnfinishedData(string name)
        {
            HashAlgorithm prov = create(name);
            byte[] junk = Encoding.ASCII.GetBytes(DIGITS);
            // Seventy bytes leave a partial block behind: one 64-byte block plus 6 buffered bytes
            // for the block hashes, and four 16-byte blocks plus 6 for MD2.
            prov.TransformBlock(junk, 0, 70, null, 0);

            // Hashing "abc" after this must match a fresh instance, so both the byte count and the
            // chaining state have to be reset.
            prov.Initialize();

            Assert.Equal(hash(create(name), "abc"), hash(prov, "abc"));
        }
    }
}
