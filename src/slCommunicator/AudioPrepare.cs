/*
 * Turns raw audio bytes into packets and back: outgoing data is optionally Speex-encoded and then
 * AES-encrypted, and incoming data goes through the same two steps in reverse order. Both switches
 * are read once from settings into static fields. The cipher built by CreateCrypto is shared by
 * every call, so it must run before any send or receive while encryption is on.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

using voiceChanger;

namespace slCommunicator
{
    public static class AudioPrepare
    {
        static bool bEncode = slCommunicator.Properties.Settings.Default.doEncoding;
        static bool bCrypto = slCommunicator.Properties.Settings.Default.doCrypto;
        private static readonly byte[] mySalt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static byte[] Key;
        private static RijndaelManaged AES;
        public static NAudio.Wave.WaveFormat wformat = DuplexAudio.wformat;
        static NAudioDemo.NetworkChatDemo.SpeexChatCodec scc = new NAudioDemo.NetworkChatDemo.SpeexChatCodec(NSpeex.BandMode.Narrow, wformat, slCommunicator.Properties.Settings.Default.audio_speexQuality);

        public static void CreateCrypto()
        {
            Key = ContactInformation.MyContactInfo.PasswordMd5Byte;

            AES = new RijndaelManaged();
            // The key is stretched from the contact's password hash with PBKDF2 at 1000
            // iterations. Key and IV are taken in turn from the same derived stream, so with the
            // default 256-bit key and 128-bit block that is 32 bytes, then 16 bytes.
            Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(Key, mySalt, 1000);
            AES.Key = rdb.GetBytes(AES.KeySize / 8);
            AES.IV = rdb.GetBytes(AES.BlockSize / 8);
            AES.Mode = CipherMode.CBC;
            Console.WriteLine(localization.session_cryptoApparatusCreated);
        }

        /// <summary>
        /// A mode of true encrypts and false decrypts; the input comes back unchanged when crypto
        /// is switched off.
        /// </summary>
        private static byte[] CTransform(byte[] input, bool mode)
        {
            if (!bCrypto) return input;
            MemoryStream memoryStream = new MemoryStream();
            ICryptoTransform aesTransform = mode ? AES.CreateEncryptor() : AES.CreateDecryptor();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, aesTransform, CryptoStreamMode.Write);
            using (cryptoStream)
            {
                cryptoStream.Write(input, 0, input.Length);
                // Closing flushes the final padded block into memoryStream, and reading ToArray
                // before this would drop that block.
                cryptoStream.Close();
            }
            return memoryStream.ToArray();
        }

        private static byte[] Encrypt(byte[] clearBytes)
        {
            return CTransform(clearBytes, true);
        }

        private static byte[] Decrypt(byte[] cipherBytes)
        {
            return CTransform(cipherBytes, false);
        }

        public static byte[] EncodeSpeex(byte[] input)
        {
            return scc.Encode(input, 0, input.Length);
        }

        public static byte[] DecodeSpeex(byte[] input)
        {
            return scc.Decode(input, 0, input.Length);
        }

        public static byte[] PrepareToSend(byte[] data)
        {
            byte[] encoded = (bEncode ? EncodeSpeex(data) : data);
            byte[] crypted = (bCrypto ? Encrypt(encoded) : encoded);
            return crypted;
        }
        public static byte[] PrepareReceived(byte[] data)
        {
            byte[] decrypted = (bCrypto ? Decrypt(data) : data);
            byte[] decoded = (bEncode ? DecodeSpeex(decrypted) : decrypted);
            return decoded;
        }
    }
}
