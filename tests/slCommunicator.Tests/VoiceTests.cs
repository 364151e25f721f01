/*
 * Checks the voice changer on a tone. One second at 440 Hz must come out the same length, with far
 * more energy at -4 and -2 semitones than at 440 Hz. When disabled, the input event args must be
 * passed on unchanged.
 */
using System;
using NAudio.Wave;
using voiceChanger;
using Xunit;

namespace slCommunicator.Tests
{
    public class VoiceTests
    {
        static double Energy(byte[] data, double frequency)
        {
            // A Goertzel filter: after the loop, s1² + s2² - c·s1·s2 gives the power at this
            // frequency over the whole buffer.
            double coefficient = 2 * Math.Cos(2 * Math.PI * frequency / 8000), s1 = 0, s2 = 0;
            for (int i = 0; i < data.Length; i += 2)
            {
                double s0 = BitConverter.ToInt16(data, i) + coefficient * s1 - s2;
                s2 = s1;
                s1 = s0;
            }
            return s1 * s1 + s2 * s2 - coefficient * s1 * s2;
        }

        [Fact]
        public void ToneComesOutAsTwoLowerVoices()
        {
            LVoice voice = new LVoice(DuplexAudio.wformat);
            byte[] tone = AudioPrepareTests.Tone(440, 8000), output = null;
            voice.OutputAvailable += (sender, e) => output = e.Buffer;

            voice.DataAvailable(this, new WaveInEventArgs(tone, tone.Length));

            Assert.Equal(tone.Length, output.Length);
            // 440 · 2^(-4/12) ≈ 349 Hz and 440 · 2^(-2/12) ≈ 392 Hz. Each must carry over 100
            // times the energy left at 440 Hz.
            Assert.True(Energy(output, 440 * Math.Pow(2, -4 / 12.0)) > 100 * Energy(output, 440));
            Assert.True(Energy(output, 440 * Math.Pow(2, -2 / 12.0)) > 100 * Energy(output, 440));
        }

        [Fact]
        public void DisabledPassesTheInputOn()
        {
            LVoice voice = new LVoice(DuplexAudio.wformat) { bEnabled = false };
            WaveInEventArgs input = new WaveInEventArgs(AudioPrepareTests.Tone(440, 800), 1600), output = null;
            voice.OutputAvailable += (sender, e) => output = e;

            voice.DataAvailable(this, input);

            // Same checks reference identity, so a disabled voice forwards the very same args
            // object.
            Assert.Same(input, output);
        }
    }
}
