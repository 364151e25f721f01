using System;

namespace voiceChanger
{
    /// <summary>
    /// Pitch shifter: a delay line read at 2^(semitones/12) of the writing speed through two taps
    /// half a window apart, crossfaded so that each tap is silent where it wraps.
    /// </summary>
    public class SuperPitch : Effect
    {
        private float[] line;
        private int write;
        private double phase;

        public SuperPitch()
        {
            Sliders.Add(new Slider(50, 10, 200, 1, "Window (ms)"));
            Sliders.Add(new Slider(0, -12, 12, 1, "Pitch shift (semitones)"));
        }

        public override void Block(float[] buffer, int offset, int count)
        {
            int window = Math.Max(2, (int)(Sliders[0].Value * SampleRate / 1000));
            if (line == null || line.Length != window + 2)
            {
                line = new float[window + 2];
                write = 0;
            }
            double step = (1 - Math.Pow(2, Sliders[1].Value / 12)) / window;
            for (int i = offset; i < offset + count; i++)
            {
                line[write] = buffer[i];
                phase += step;
                phase -= Math.Floor(phase);
                double other = (phase + 0.5) % 1;
                buffer[i] = (float)(Tap(phase, window) + Tap(other, window));
                write = (write + 1) % line.Length;
            }
        }

        /// <summary>
        /// The sample phase * window behind the newest, weighted by a triangle that is 0 at the wrap.
        /// </summary>
        private double Tap(double tapPhase, int window)
        {
            double position = write - tapPhase * window + line.Length;
            int index = (int)position;
            double fraction = position - index;
            double sample = line[index % line.Length] * (1 - fraction) + line[(index + 1) % line.Length] * fraction;
            return sample * (1 - Math.Abs(2 * tapPhase - 1));
        }
    }
}
