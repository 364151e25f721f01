using NAudio.Wave;

namespace voiceChanger
{
    public static class DuplexAudio
    {
        /// <summary>
        /// The voice format of capture and playback: what the narrowband codec takes.
        /// </summary>
        public static WaveFormat wformat = new WaveFormat(8000, 16, 1);
    }
}
