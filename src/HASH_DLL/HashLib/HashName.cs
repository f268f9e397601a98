/*
 * Lists the supported hash kinds, each tagged with a display name in a Description attribute.
 * UNKNOWN comes first, so it takes value 0 and is the default; the others count up from 1 in
 * order, and reordering them changes their numbers.
 */
namespace HASH.HashLib
{
    public enum HashType
    {
        UNKNOWN,

        /// <summary>
        /// The display text differs from the member name for some entries, such as SHA1 shown as
        /// "SHA-1" and RIPEMD160 as "RIPEMD-160".
        /// </summary>
        [System.ComponentModel.Description("MD5"        )]  MD5         ,
        [System.ComponentModel.Description("SHA-1"      )]  SHA1        ,
        [System.ComponentModel.Description("CRC32"      )]  CRC32       ,
        [System.ComponentModel.Description("SHA0"       )]  SHA0        ,
        [System.ComponentModel.Description("SHA-256"    )]  SHA256      ,
        [System.ComponentModel.Description("SHA-384"    )]  SHA384      ,
        [System.ComponentModel.Description("SHA-512"    )]  SHA512      ,
        [System.ComponentModel.Description("MD2"        )]  MD2         ,
        [System.ComponentModel.Description("MD4"        )]  MD4         ,
        [System.ComponentModel.Description("RIPEMD128"  )]  RIPEMD128   ,
        [System.ComponentModel.Description("RIPEMD-160" )]  RIPEMD160   ,
        [System.ComponentModel.Description("TIGER"      )]  TIGER       ,
    }
}
