using System.Collections.Generic;

namespace voiceChanger
{
    /// <summary>
    /// An effect with its parameters, run by an EffectStream over blocks of float samples.
    /// </summary>
    public abstract class Effect
    {
        public List<Slider> Sliders { get; } = new List<Slider>();
        public float SampleRate { get; set; }

        /// <summary>
        /// Processes count samples of buffer from offset, in place.
        /// </summary>
        public abstract void Block(float[] buffer, int offset, int count);
    }
}
