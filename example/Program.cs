/*
 * Hashes the ASCII bytes of each command-line argument with six algorithms and prints one line per
 * algorithm: the name padded to ten columns, then the digest as uppercase hex with no separators.
 * After all arguments are done, it runs HashTest.Test once.
 */
#region Using Directives

using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Custom;

#endregion

namespace Example
{
    public static class Program
    {
        // ======================================================

        [STAThread]
        public static void Main(string[] args)
        {
            foreach (string text in args)
            {
                // Encoding.ASCII turns any character outside ASCII into '?', so such arguments are
                // hashed as that byte.
                byte[] data = Encoding.ASCII.GetBytes(text);
                print("CRC32",     CRC32    .Create(), data);
                print("MD2",       MD2      .Create(), data);
                print("MD4",       MD4      .Create(), data);
                print("RIPEMD128", RIPEMD128.Create(), data);
                print("SHA0",      SHA0     .Create(), data);
                print("TIGER",     TIGER    .Create(), data);
            }

            HashTest.Test();
        }

        // ======================================================

        private static void print(string name, HashAlgorithm prov, byte[] data)
        {
            Console.WriteLine(name.PadRight(10) + BitConverter.ToString(prov.ComputeHash(data)).Replace("-", string.Empty));
        }
    }
}
