// Stands in for the game server's side of the connectors' encryption: the AES setup of the client's
// Crypto class (256-bit key from the UTF-8 key text, 128-bit blocks, CBC, zero IV, zero padding,
// Base64 text), with the key the client reads from the resource "key" (data.etmServerKey).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class AesText
    {
        readonly byte[] _key;

        public AesText(string key)
        {
            _key = Encoding.UTF8.GetBytes(key);
            if (_key.Length != 32) throw new ArgumentException("the key must be 32 UTF-8 bytes for AES-256");
        }

        /// <summary>The key text from the key resource's JSON, data.etmServerKey.</summary>
        public static string ReadKey(string keyJson)
        {
            var node = JsonNode.Parse(keyJson);
            return (string)node["data"]["etmServerKey"];
        }

        Aes Make()
        {
            var aes = Aes.Create();
            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.Zeros;
            aes.Key = _key;
            aes.IV = new byte[16];
            return aes;
        }

        /// <summary>The text is padded with spaces to whole blocks first, so the zero padding adds
        /// nothing and the client's decrypted text holds no trailing NUL bytes (spaces after the
        /// JSON are harmless to a JSON reader).</summary>
        public string Encrypt(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            int pad = (16 - bytes.Length % 16) % 16;
            if (bytes.Length == 0) pad = 16;
            var padded = new byte[bytes.Length + pad];
            Buffer.BlockCopy(bytes, 0, padded, 0, bytes.Length);
            for (int i = bytes.Length; i < padded.Length; i++) padded[i] = (byte)' ';
            using var aes = Make();
            using var enc = aes.CreateEncryptor();
            return Convert.ToBase64String(enc.TransformFinalBlock(padded, 0, padded.Length));
        }

        /// <summary>Decrypts the client's text and drops the zero padding.</summary>
        public string Decrypt(string base64)
        {
            var data = Convert.FromBase64String(base64.Trim());
            using var aes = Make();
            using var dec = aes.CreateDecryptor();
            var plain = dec.TransformFinalBlock(data, 0, data.Length);
            int n = plain.Length;
            while (n > 0 && plain[n - 1] == 0) n--;
            return Encoding.UTF8.GetString(plain, 0, n);
        }
    }
}
