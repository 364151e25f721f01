/*
 * Runs a loopback call. It hashes the password, opens the listener and forwards its port, then
 * sets up the crypto. IN.wav is fed to the voice changer in tenth-second blocks, and each
 * processed block is packed, unpacked and written to OUT.wav.
 */
using System;
using System.Linq;
using NAudio.Wave;

using voiceChanger;

namespace slCommunicator
{
    /// <summary>
    /// slCommunicator.exe PASSWORD IN.wav OUT.wav: a loopback call. IN.wav stands in for the
    /// microphone; OUT.wav is what the other side would hear.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            ContactInformation.MyContactInfo = new ContactInformation(args[0]);
            Listener.Start();
            UPnPForwarding.ConformUPnP(false);
            AudioPrepare.CreateCrypto();
            LVoice voice = new LVoice(DuplexAudio.wformat);
            using (WaveFileReader reader = new WaveFileReader(args[1]))
            using (WaveFileWriter writer = new WaveFileWriter(args[2], DuplexAudio.wformat))
            {
                voice.OutputAvailable += (sender, e) =>
                {
                    // Take trims the event buffer to BytesRecorded, so only the filled bytes are
                    // packed.
                    byte[] packet = AudioPrepare.PrepareToSend(e.Buffer.Take(e.BytesRecorded).ToArray());
                    Console.WriteLine("{0} bytes captured, {1} bytes sent", e.BytesRecorded, packet.Length);
                    byte[] heard = AudioPrepare.PrepareReceived(packet);
                    writer.Write(heard, 0, heard.Length);
                };
                // For an 8000 Hz 16-bit mono file, 16000 / 10 gives blocks of 1600 bytes, which is
                // 800 samples.
                byte[] buffer = new byte[reader.WaveFormat.AverageBytesPerSecond / 10];
                int read;
                while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                    voice.DataAvailable(reader, new WaveInEventArgs(buffer, read));
            }
        }
    }
}
