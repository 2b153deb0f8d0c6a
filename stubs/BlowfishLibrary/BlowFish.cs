// Stand-in for the outside BlowfishLibrary that properties.cs calls, which is not served here.
// It holds only the members that properties.cs uses and hands the cipher itself to
// BouncyCastle's BlowfishEngine; the cipher text is written as hex so it stays plain XML text.
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace BlowfishLibrary
{
    public class BlowFish
    {
        byte[] key;

        public void SetPassword(string password)
        {
            // Blowfish cycles through the key bytes, so repeating a short password up to the
            // engine's 4-byte minimum keeps the same key schedule.
            byte[] bytes = Encoding.UTF8.GetBytes(password);
            key = new byte[Math.Max(4, bytes.Length)];
            for (int i = 0; i < key.Length; i++)
                key[i] = bytes[i % bytes.Length];
        }

        public void EncryptStr(ref string plain, ref string cipher)
        {
            byte[] result = Run(true, Encoding.UTF8.GetBytes(plain));
            cipher = BitConverter.ToString(result).Replace("-", "");
        }

        public void DecryptStr(ref string cipher, ref string plain)
        {
            byte[] data = new byte[cipher.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(cipher.Substring(i * 2, 2), 16);
            plain = Encoding.UTF8.GetString(Run(false, data));
        }

        byte[] Run(bool encrypt, byte[] input)
        {
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine(), new Pkcs7Padding());
            cipher.Init(encrypt, new KeyParameter(key));
            return cipher.DoFinal(input);
        }
    }
}
