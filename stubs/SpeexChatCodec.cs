// Stand-in for the Speex codec (NSpeex and the chat demo's SpeexChatCodec), which no served
// package holds: 16-bit samples become G.711 mu-law bytes, one byte a sample, and back.
// The quality is taken and not used.
using NAudio.Wave;

namespace NSpeex
{
    public enum BandMode { Narrow }
}

namespace NAudioDemo.NetworkChatDemo
{
    public class SpeexChatCodec
    {
        const int Bias = 0x84, Clip = 32635;

        public SpeexChatCodec(NSpeex.BandMode bandMode, WaveFormat format, int quality)
        {
        }

        public byte[] Encode(byte[] data, int offset, int length)
        {
            byte[] encoded = new byte[length / 2];
            for (int i = 0; i < encoded.Length; i++)
            {
                int sample = (short)(data[offset + 2 * i] | data[offset + 2 * i + 1] << 8);
                int sign = sample < 0 ? 0x80 : 0;
                int magnitude = System.Math.Min(System.Math.Abs(sample), Clip) + Bias;
                int exponent = 7;
                while (exponent > 0 && (magnitude & (0x80 << exponent)) == 0) exponent--;
                encoded[i] = (byte)~(sign | exponent << 4 | (magnitude >> (exponent + 3)) & 0x0F);
            }
            return encoded;
        }

        public byte[] Decode(byte[] data, int offset, int length)
        {
            byte[] decoded = new byte[length * 2];
            for (int i = 0; i < length; i++)
            {
                int code = ~data[offset + i];
                int magnitude = ((((code & 0x0F) << 3) + Bias) << ((code >> 4) & 7)) - Bias;
                short sample = (short)((code & 0x80) != 0 ? -magnitude : magnitude);
                decoded[2 * i] = (byte)sample;
                decoded[2 * i + 1] = (byte)(sample >> 8);
            }
            return decoded;
        }
    }
}
