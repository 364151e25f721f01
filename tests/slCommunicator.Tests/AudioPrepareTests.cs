/*
 * Checks that a PrepareToSend packet is half the input size plus 16 bytes, differs from the input,
 * and comes back near the original through PrepareReceived. It also checks that another password
 * makes PrepareReceived throw.
 */
using System;
using System.Security.Cryptography;
using slCommunicator;
using Xunit;

namespace slCommunicator.Tests
{
    public class AudioPrepareTests
    {
        /// <summary>
        /// 16-bit mono samples of a sine at 8000 Hz.
        /// </summary>
        public static byte[] Tone(double frequency, int samples)
        {
            byte[] data = new byte[samples * 2];
            for (int i = 0; i < samples; i++)
            {
                // An amplitude of 10000 stays within 16-bit range. Bytes go low byte first, as
                // BitConverter.ToInt16 reads them on little-endian machines.
                short sample = (short)(10000 * Math.Sin(2 * Math.PI * frequency * i / 8000));
                data[2 * i] = (byte)sample;
                data[2 * i + 1] = (byte)(sample >> 8);
            }
            return data;
        }

        static byte[] SendWithPassword(string password, byte[] data)
        {
            // CreateCrypto runs after the contact info is replaced, so the new password is in use.
            ContactInformation.MyContactInfo = new ContactInformation(password);
            AudioPrepare.CreateCrypto();
            return AudioPrepare.PrepareToSend(data);
        }

        [Fact]
        public void PacketIsHalfTheSizeEncryptedAndComesBackAsTheTone()
        {
            byte[] tone = Tone(440, 800);
            byte[] packet = SendWithPassword("first", tone);

            // 800 samples are 1600 bytes: half of that is 800, plus 16.
            Assert.Equal(800 + 16, packet.Length);
            Assert.NotEqual(tone, packet);
            byte[] heard = AudioPrepare.PrepareReceived(packet);
            Assert.Equal(tone.Length, heard.Length);
            for (int i = 0; i < tone.Length; i += 2)
            {
                int sent = BitConverter.ToInt16(tone, i), got = BitConverter.ToInt16(heard, i);
                // The tolerance grows with the sample. For sent = 8000 it is 8000/16 + 8 = 508.
                Assert.InRange(got - sent, -(Math.Abs(sent) / 16 + 8), Math.Abs(sent) / 16 + 8);
            }
        }

        [Fact]
        public void AnotherPasswordCannotDecryptThePacket()
        {
            byte[] packet = SendWithPassword("first", Tone(440, 800));
            ContactInformation.MyContactInfo = new ContactInformation("second");
            AudioPrepare.CreateCrypto();

            Assert.Throws<CryptographicException>(() => AudioPrepare.PrepareReceived(packet));
        }
    }
}
