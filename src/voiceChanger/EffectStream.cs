/*
 * Wraps a sample source. Each Read fills the caller's buffer from the source, then runs the
 * chain's effects over it in place, in array order.
 */
using NAudio.Wave;

namespace voiceChanger
{
    /// <summary>
    /// Runs a chain of effects over what is read from its source.
    /// </summary>
    public class EffectStream : ISampleProvider
    {
        private ISampleProvider source;
        private Effect[] effects = new Effect[0];

        public EffectStream(ISampleProvider source)
        {
            this.source = source;
        }

        public WaveFormat WaveFormat
        {
            get { return source.WaveFormat; }
        }

        /// <summary>
        /// Each effect gets the source's sample rate before joining, and the new array replaces the
        /// old chain whole.
        /// </summary>
        public void UpdateEffectChain(params Effect[] effects)
        {
            foreach (var effect in effects)
                effect.SampleRate = source.WaveFormat.SampleRate;
            this.effects = effects;
        }

        public int Read(float[] buffer, int offset, int count)
        {
            int read = source.Read(buffer, offset, count);
            // Effects get read rather than count, so a short final read is processed only over the
            // filled samples.
            foreach (var effect in effects)
                effect.Block(buffer, offset, read);
            return read;
        }
    }
}
