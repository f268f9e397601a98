/*
 * Checks hash algorithm implementations against a built-in table of known inputs and expected
 * digests, and reports the outcome in message boxes. Test pairs each algorithm instance with a
 * name. For each one, testHashAlgorithm scans the table for rows with that name and either hashes
 * the row's text once or streams a million copies of its first character, then compares the result
 * with the expected hex digest. The static table and the vectorCounter tally are shared by all
 * methods. testPerformance separately measures throughput over a fixed amount of data.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.EnterpriseServices;

#endregion

namespace System.Security.Cryptography.Custom
{
    /// <summary>
    /// Every field and method is static, and the table is filled in the static constructor before
    /// any of them runs.
    /// </summary>
    public sealed class HashTest
    {
        // ======================================================

        static HashTest()
        {
            // Each row has four columns: 0 is the algorithm name matched by testHashAlgorithm, 1
            // is the label shown on failure, 2 is the input text, and 3 is the expected digest in
            // hex. The array field is declared further down, but static field initializers run
            // before the static constructor body, so it already exists here with 42 rows. Adding a
            // row means raising that size, because an index past 41 throws.
            EtalonVectors[ 0, 0] = "TIGER";
            EtalonVectors[ 0, 1] = "NESSIE #1";
            EtalonVectors[ 0, 2] = "abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq";
            EtalonVectors[ 0, 3] = "0f7bf9a19b9c58f2b7610df7e84f0ac3a71c631e7b53f78e";

            EtalonVectors[ 1, 0] = "TIGER";
            EtalonVectors[ 1, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 1, 2] = "";
            EtalonVectors[ 1, 3] = "3293ac630c13f0245f92bbb1766e16167a4e58492dde73f3";

            EtalonVectors[ 2, 0] = "TIGER";
            EtalonVectors[ 2, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 2, 2] = "abc";
            EtalonVectors[ 2, 3] = "2aab1484e8c158f2bfb8c5ff41b57a525129131c957b5f93";

            EtalonVectors[ 3, 0] = "TIGER";
            EtalonVectors[ 3, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 3, 2] = "Tiger";
            EtalonVectors[ 3, 3] = "dd00230799f5009fec6debc838bb6a27df2b9d6f110c7937";

            EtalonVectors[ 4, 0] = "TIGER";
            EtalonVectors[ 4, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 4, 2] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+-";
            EtalonVectors[ 4, 3] = "f71c8583902afb879edfe610f82c0d4786a3a534504486b5";

            EtalonVectors[ 5, 0] = "TIGER";
            EtalonVectors[ 5, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 5, 2] = "ABCDEFGHIJKLMNOPQRSTUVWXYZ=abcdefghijklmnopqrstuvwxyz+0123456789";
            EtalonVectors[ 5, 3] = "48ceeb6308b87d46e95d656112cdf18d97915f9765658957";

            EtalonVectors[ 6, 0] = "TIGER";
            EtalonVectors[ 6, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 6, 2] = "Tiger - A Fast New Hash Function, by Ross Anderson and Eli Biham";
            EtalonVectors[ 6, 3] = "8a866829040a410c729ad23f5ada711603b3cdd357e4c15e";

            EtalonVectors[ 7, 0] = "TIGER";
            EtalonVectors[ 7, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 7, 2] = "Tiger - A Fast New Hash Function, by Ross Anderson and Eli Biham, proceedings of Fast Software Encryption 3, Cambridge, 1996.";
            EtalonVectors[ 7, 3] = "631abdd103eb9a3d245b6dfd4d77b257fc7439501d1568dd";

            EtalonVectors[ 8, 0] = "TIGER";
            EtalonVectors[ 8, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 8, 2] = "Tiger - A Fast New Hash Function, by Ross Anderson and Eli Biham, proceedings of Fast Software Encryption 3, Cambridge.";
            EtalonVectors[ 8, 3] = "ce55a6afd591f5ebac547ff84f89227f9331dab0b611c889";

            EtalonVectors[ 9, 0] = "TIGER";
            EtalonVectors[ 9, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[ 9, 2] = "message digest";
            EtalonVectors[ 9, 3] = "d981f8cb78201a950dcf3048751e441c517fca1aa55a29f6";

            EtalonVectors[10, 0] = "TIGER";
            EtalonVectors[10, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[10, 2] = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";
            EtalonVectors[10, 3] = "1c14795529fd9f207a958f84c52f11e887fa0cabdfd91bfd";

            EtalonVectors[11, 0] = "TIGER";
            EtalonVectors[11, 1] = "NESSIE OFFICIAL #1";
            EtalonVectors[11, 2] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+-ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+-";
            EtalonVectors[11, 3] = "c54034e5b43eb8005848a7e0ae6aac76e4ff590ae715fd25";

            // The @M1STREAM suffix selects the streaming branch in testHashAlgorithm: only the
            // first character is used, 1000 times per write over 1000 writes, so this row hashes
            // one million 'a' bytes.
            EtalonVectors[12, 0] = "TIGER@M1STREAM";
            EtalonVectors[12, 1] = "NESSIE M1 STREAM";
            EtalonVectors[12, 2] = "a";
            EtalonVectors[12, 3] = "6db0e2729cbead93d715c6a7d36302e9b3cee0d2bc314b41";

            EtalonVectors[13, 0] = "CRC32";
            EtalonVectors[13, 1] = "ZERO TEST";
            EtalonVectors[13, 2] = "";
            EtalonVectors[13, 3] = "00000000";

            EtalonVectors[14, 0] = "CRC32";
            EtalonVectors[14, 1] = "STANDARD TEST #1";
            EtalonVectors[14, 2] = "The quick brown fox jumps over the lazy dog";
            EtalonVectors[14, 3] = "414FA339";

            EtalonVectors[15, 0] = "CRC32";
            EtalonVectors[15, 1] = "STANDARD TEST #2";
            EtalonVectors[15, 2] = "message digest";
            EtalonVectors[15, 3] = "20159D7F";

            // The same streaming case for CRC32; 8 hex digits decode to 4 bytes, so the computed
            // hash must also be 4 bytes long.
            EtalonVectors[16, 0] = "CRC32@M1STREAM";
            EtalonVectors[16, 1] = "M1 STREAM";
            EtalonVectors[16, 2] = "a";
            EtalonVectors[16, 3] = "DC25BFBC";

            EtalonVectors[17, 0] = "MD2";
            EtalonVectors[17, 1] = "ZERO TEST";
            EtalonVectors[17, 2] = "";
            EtalonVectors[17, 3] = "8350e5a3e24c153df2275c9f80692773";

            EtalonVectors[18, 0] = "MD2";
            EtalonVectors[18, 1] = "STANDARD TEST #1";
            EtalonVectors[18, 2] = "The quick brown fox jumps over the lazy dog";
            EtalonVectors[18, 3] = "03d85a0d629d2c442e987525319fc471";

            EtalonVectors[19, 0] = "MD2";
            EtalonVectors[19, 1] = "STANDARD TEST #2";
            EtalonVectors[19, 2] = "The quick brown fox jumps over the lazy cog";
            EtalonVectors[19, 3] = "6b890c9292668cdbbfda00a4ebf31f05";

            EtalonVectors[20, 0] = "MD4";
            EtalonVectors[20, 1] = "ZERO TEST";
            EtalonVectors[20, 2] = "";
            EtalonVectors[20, 3] = "31d6cfe0d16ae931b73c59d7e0c089c0";

            EtalonVectors[21, 0] = "MD4";
            EtalonVectors[21, 1] = "STANDARD TEST #1";
            EtalonVectors[21, 2] = "The quick brown fox jumps over the lazy dog";
            EtalonVectors[21, 3] = "1bee69a46ba811185c194762abaeae90";

            EtalonVectors[22, 0] = "MD4";
            EtalonVectors[22, 1] = "STANDARD TEST #2";
            EtalonVectors[22, 2] = "The quick brown fox jumps over the lazy cog";
            EtalonVectors[22, 3] = "b86e130ce7028da59e672d56ad0113df";

            // Rows with the same name and input, such as this one and rows 1 and 36, are each
            // hashed and counted separately.
            EtalonVectors[23, 0] = "TIGER";
            EtalonVectors[23, 1] = "ZERO TEST";
            EtalonVectors[23, 2] = "";
            EtalonVectors[23, 3] = "3293ac630c13f0245f92bbb1766e16167a4e58492dde73f3";

            EtalonVectors[24, 0] = "TIGER";
            EtalonVectors[24, 1] = "STANDARD TEST #1";
            EtalonVectors[24, 2] = "The quick brown fox jumps over the lazy dog";
            EtalonVectors[24, 3] = "6d12a41e72e644f017b6f0e2f7b44c6285f06dd5d2c5b075";

            EtalonVectors[25, 0] = "TIGER";
            EtalonVectors[25, 1] = "STANDARD TEST #2";
            EtalonVectors[25, 2] = "The quick brown fox jumps over the lazy cog";
            EtalonVectors[25, 3] = "a8f04b0f7201a0d728101c9d26525b31764a3493fcd8458f";

            EtalonVectors[26, 0] = "SHA0";
            EtalonVectors[26, 1] = "ZERO TEST";
            EtalonVectors[26, 2] = "";
            EtalonVectors[26, 3] = "f96cea198ad1dd5617ac084a3d92c6107708c0ef";

            EtalonVectors[27, 0] = "SHA0";
            EtalonVectors[27, 1] = "TEST #2";
            EtalonVectors[27, 2] = "abc";
            EtalonVectors[27, 3] = "0164b8a914cd2a5e74c4f7ff082c4d97f1edf880";

            EtalonVectors[28, 0] = "SHA0";
            EtalonVectors[28, 1] = "TEST #3";
            EtalonVectors[28, 2] = "message digest";
            EtalonVectors[28, 3] = "c1b0f222d150ebb9aa36a40cafdc8bcbed830b14";

            EtalonVectors[29, 0] = "SHA0";
            EtalonVectors[29, 1] = "TEST #4";
            EtalonVectors[29, 2] = "abcdefghijklmnopqrstuvwxyz";
            EtalonVectors[29, 3] = "b40ce07a430cfd3c033039b9fe9afec95dc1bdcd";

            EtalonVectors[30, 0] = "SHA0";
            EtalonVectors[30, 1] = "TEST #5";
            EtalonVectors[30, 2] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            EtalonVectors[30, 3] = "79e966f7a3a990df33e40e3d7f8f18d2caebadfa";

            EtalonVectors[31, 0] = "SHA0";
            EtalonVectors[31, 1] = "TEST #6";
            EtalonVectors[31, 2] = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";
            EtalonVectors[31, 3] = "4aa29d14d171522ece47bee8957e35a41f3e9cff";

            EtalonVectors[32, 0] = "CRC32";
            EtalonVectors[32, 1] = "febooti.com #0";
            EtalonVectors[32, 2] = "";
            EtalonVectors[32, 3] = "00000000";

            EtalonVectors[33, 0] = "MD2";
            EtalonVectors[33, 1] = "febooti.com #0";
            EtalonVectors[33, 2] = "";
            EtalonVectors[33, 3] = "8350e5a3e24c153df2275c9f80692773";

            EtalonVectors[34, 0] = "MD4";
            EtalonVectors[34, 1] = "febooti.com #0";
            EtalonVectors[34, 2] = "";
            EtalonVectors[34, 3] = "31d6cfe0d16ae931b73c59d7e0c089c0";

            EtalonVectors[35, 0] = "RIPEMD128";
            EtalonVectors[35, 1] = "febooti.com #0";
            EtalonVectors[35, 2] = "";
            EtalonVectors[35, 3] = "cdf26213a150dc3ecb610f18f6b38b46";

            EtalonVectors[36, 0] = "TIGER";
            EtalonVectors[36, 1] = "febooti.com #0";
            EtalonVectors[36, 2] = "";
            EtalonVectors[36, 3] = "3293ac630c13f0245f92bbb1766e16167a4e58492dde73f3";

            EtalonVectors[37, 0] = "CRC32";
            EtalonVectors[37, 1] = "febooti.com #1";
            EtalonVectors[37, 2] = "Test vector from febooti.com";
            EtalonVectors[37, 3] = "0c877f61";

            EtalonVectors[38, 0] = "MD2";
            EtalonVectors[38, 1] = "febooti.com #1";
            EtalonVectors[38, 2] = "Test vector from febooti.com";
            EtalonVectors[38, 3] = "db128d6e0d20a1192a6bd1fade401150";

            EtalonVectors[39, 0] = "MD4";
            EtalonVectors[39, 1] = "febooti.com #1";
            EtalonVectors[39, 2] = "Test vector from febooti.com";
            EtalonVectors[39, 3] = "6578f2664bc56e0b5b3f85ed26ecc67b";

            EtalonVectors[40, 0] = "RIPEMD128";
            EtalonVectors[40, 1] = "febooti.com #1";
            EtalonVectors[40, 2] = "Test vector from febooti.com";
            EtalonVectors[40, 3] = "ab076efaab01d30d16bb57f88d63c073";

            EtalonVectors[41, 0] = "TIGER";
            EtalonVectors[41, 1] = "febooti.com #1";
            EtalonVectors[41, 2] = "Test vector from febooti.com";
            EtalonVectors[41, 3] = "382599758b759db703d4940c08c3393182adad7e9a7e590f";

            // The tally starts at zero; Test resets it again before each run.
            vectorCounter = 0;
        }

        // ======================================================

        private static bool testHashAlgorithm(HashAlgorithm prov, string provName)
        {
            // Uppercasing both sides makes the match case-insensitive, so "tiger" finds the TIGER
            // rows; the suffixed name picks that algorithm's stream rows.
            provName = provName.ToUpper();
            string provName_M1STREAM = provName + "@M1STREAM";

            // Every row is scanned, so an algorithm with no matching rows, such as MD5, SHA1,
            // SHA256, SHA384, SHA512 or RIPEMD160 in Test, passes without any check and adds
            // nothing to the tally.
            for (int i = 0; i < EtalonVectors.GetLength(0); i++)
            {
                if (EtalonVectors[i, 0].ToUpper() == provName)
                {
                    // test simple vectors
                    vectorCounter++;
                    // The counter is raised before testing, so a failing row still counts; the
                    // method returns at the first failure and leaves later rows for this algorithm
                    // unvisited and uncounted.
                    if (!testVector(prov, EtalonVectors[i, 2], EtalonVectors[i, 3]))
                    {
                        MessageBox.Show(provName + " TEST VECTOR FAILED, TEST NAME: " + EtalonVectors[i, 1]);
                        return false;
                    }
                }
                else if(EtalonVectors[i, 0].ToUpper() == provName_M1STREAM)
                {
                    // test M1 Stream vectors
                    vectorCounter++;

                    // Only character [0] is read, so the input must be non-empty or indexing
                    // throws. For example, "a" becomes 1000 bytes of 0x61.
                    byte[] data = System.Text.Encoding.ASCII.GetBytes(new string(EtalonVectors[i, 2][0], 1000));

                    // Resets state so earlier hashing through this instance does not mix into this
                    // digest.
                    prov.Initialize();

                    // Stream.Null discards the output; the CryptoStream only feeds the data
                    // through the hash transform.
                    CryptoStream cryptoStream = new CryptoStream(System.IO.Stream.Null, prov, CryptoStreamMode.Write);

                    for (int j = 1; j <= 1000; j++)
                        cryptoStream.Write(data, 0, data.Length);
                    // Finalizing the hash here is what makes prov.Hash readable for the comparison
                    // below.
                    cryptoStream.FlushFinalBlock();
                    cryptoStream.Close();

                    // The string overload decodes column 3 with str2hex; a differing byte shows
                    // both digests before this failure message.
                    if (!verifyVector(prov.Hash, EtalonVectors[i, 3]))
                    {
                        Debug.WriteLine(provName + " TEST VECTOR FAILED, TEST NAME: " + EtalonVectors[i, 1]);
                        MessageBox.Show(provName + " TEST VECTOR FAILED, TEST NAME: " + EtalonVectors[i, 1]);
                        return false;
                    }
                }
            }

            return true;
        }

        // ======================================================

        private const int PERF_LOOPS = 20000;

        /// <summary>
        /// Hashes 20000 writes of 1000 'a' bytes, which is 20,000,000 bytes, and returns that count
        /// times 1000, divided by the elapsed milliseconds and by 1024. For example, 500 ms gives
        /// 2e10 / 500 / 1024 ≈ 39062.5.
        /// </summary>
        private static double testPerformance(HashAlgorithm prov)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(new string('a', 1000));
            ulong length = (ulong)data.Length;

            prov.Initialize();
            // Wall-clock ticks of 100 ns each; the measured span also covers CryptoStream setup
            // and finalization.
            long delta = DateTime.Now.Ticks;

            CryptoStream cryptoStream = new CryptoStream(System.IO.Stream.Null, prov, CryptoStreamMode.Write);

            for (int i = 1; i <= PERF_LOOPS; i++)
                cryptoStream.Write(data, 0, data.Length);
            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();

            delta = DateTime.Now.Ticks - delta;
            // Converts ticks to milliseconds as a double; if no ticks elapse, time is 0 and the
            // division below gives positive infinity.
            double time = delta / (TimeSpan.TicksPerMillisecond * 1.0);
            // The factor 1000 turns the per-millisecond byte count into per-second, so the result
            // is bytes per second divided by 1024.
            double bits = length * (PERF_LOOPS * 1d) * 1000d;  
            double result = bits / time / 1024d;

            return result;
        }

        // ======================================================

        public static void Test()
        {
            // Column 0 holds the algorithm instance and column 1 the name, which must equal column
            // 0 of the table rows, ignoring case.
            object[,] hp = new object[12, 2];

            hp[ 0, 0] = MD5       .Create();  hp[ 0, 1] =  "MD5";
            hp[ 1, 0] = SHA1      .Create();  hp[ 1, 1] =  "SHA1";
            hp[ 2, 0] = CRC32     .Create();  hp[ 2, 1] =  "CRC32";
            hp[ 3, 0] = RIPEMD160 .Create();  hp[ 3, 1] =  "RIPEMD160";
            hp[ 4, 0] = SHA256    .Create();  hp[ 4, 1] =  "SHA256";
            hp[ 5, 0] = SHA384    .Create();  hp[ 5, 1] =  "SHA384";
            hp[ 6, 0] = SHA512    .Create();  hp[ 6, 1] =  "SHA512";
            hp[ 7, 0] = MD2       .Create();  hp[ 7, 1] =  "MD2";
            hp[ 8, 0] = MD4       .Create();  hp[ 8, 1] =  "MD4";
            hp[ 9, 0] = RIPEMD128 .Create();  hp[ 9, 1] =  "RIPEMD128";
            hp[10, 0] = SHA0      .Create();  hp[10, 1] =  "SHA0";
            hp[11, 0] = TIGER     .Create();  hp[11, 1] =  "TIGER";
            
            // Resets the tally so the final count reflects only this run.
            vectorCounter = 0;
            // A failing algorithm shows its own message first, then this one, and the loop moves
            // on to the next algorithm.
            for (int i = 0; i < hp.GetLength(0); i++)
                if (!testHashAlgorithm(hp[i, 0] as HashAlgorithm, hp[i, 1] as string))
                    MessageBox.Show((hp[i, 1] as string) + " TEST FAILED!", "TEST");

            // The count falls short of the table size only when a failure stops an algorithm
            // early, because every row name here matches one entry in hp.
            MessageBox.Show("Test complete\n" + vectorCounter.ToString() + " of " + EtalonVectors.GetLength(0).ToString() + " test vectors has been tested", "TEST");
        }
        
        // ======================================================

        private static readonly string[,] EtalonVectors = new string[42, 4];
        /// <summary>
        /// Counts the table rows visited by testHashAlgorithm, including rows that failed.
        /// </summary>
        private static int vectorCounter;

        private static bool testVector(HashAlgorithm hash, string data, byte[] vector)
        {
            return testVector(hash, System.Text.Encoding.ASCII.GetBytes(data), vector);
        }

        /// <summary>
        /// ASCII-encodes the input, so characters outside ASCII become '?' bytes, and decodes the
        /// expected hex with str2hex, which throws on odd length.
        /// </summary>
        private static bool testVector(HashAlgorithm hash, string data, string vector)
        {
            return testVector(hash, System.Text.Encoding.ASCII.GetBytes(data), str2hex(vector));
        }

        /// <summary>
        /// Resets the algorithm, then ComputeHash digests the whole array in one call.
        /// </summary>
        private static bool testVector(HashAlgorithm prov, byte[] data, byte[] vector)
        {
            prov.Initialize();
            return verifyVector(prov.ComputeHash(data), vector);
        }

        /// <summary>
        /// A length mismatch returns false silently, while the first differing byte shows both
        /// arrays as hex before returning false.
        /// </summary>
        private static bool verifyVector(byte[] hash, byte[] vector)
        {
            if (hash.Length != vector.Length)
                return false;

            for (int i = 0; i <= vector.Length - 1; i++)
                if (hash[i] != vector[i])
                {

                    MessageBox.Show(hex2str(hash) + "\n" + hex2str(vector));
                    
                    return false;
                }
            
            return true;
        }

        private static bool verifyVector(byte[] hash, string vector)
        {
            return verifyVector(hash, str2hex(vector));
        }

        /// <summary>
        /// Turns hex into bytes, two characters per byte with the first as the high nibble,
        /// ignoring case. For example, "4f" becomes "4F", and (4 &lt;&lt; 4) | 15 gives 0x4F. An
        /// empty string gives an empty array.
        /// </summary>
        private static byte[] str2hex(string vector)
        {
            // An odd-length string cannot split into pairs, so it is rejected up front.
            if (vector.Length % 2 != 0)
                throw new System.ArgumentException("Invalid length of vector string!");

            vector = vector.ToUpper();
            string alphabet = "0123456789ABCDEF";
            List<byte> list = new List<byte>();
            
            for (int i = 0; i <= vector.Length - 2; i += 2)
            {
                int val1 = alphabet.IndexOf(vector[i])     & 0x0F;
                int val2 = alphabet.IndexOf(vector[i + 1]) & 0x0F;

                if (val1 < 0 || val2 < 0)
                    throw new System.ArgumentException("Invalid character in vector string!");

                list.Add((byte)((val1 << 4) | val2));
            }

            return list.ToArray();
        }

        private static string hex2str(byte[] value)
        {
            // BitConverter writes uppercase pairs joined by dashes, such as "4F-0A"; removing the
            // dashes gives "4F0A".
            return BitConverter.ToString(value).Replace("-", string.Empty);
        }
    }
}
