using System;
using System.Security.Cryptography;

namespace VELVORA.GEObüro.DAL
{
    public static class BuchungSigner
    {
        /// <summary>The Signatur value of a document that was stored without a signature.</summary>
        public const string MissingSignatureValue = "FEHLT";
    }

    public static class Crypt
    {
        /// <summary>The signature of a document: the Base64 SHA-256 digest of its data.</summary>
        public static string CreateSignature(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(data));
            }
        }
    }
}
