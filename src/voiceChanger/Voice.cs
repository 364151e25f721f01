/*
 * Builds a voice changer that plays each captured buffer through several pitch-shifted copies at
 * once and mixes them into one 16-bit stream. DataAvailable pushes the same input bytes into every
 * buffer, then pulls the mix out through the float-to-16-bit chain and raises OutputAvailable with
 * it. When disabled, the input passes through untouched.
 */
using System;
using System.Collections.Generic;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace voiceChanger
{
    public class LVoice
    {
        private static int mixCount = slCommunicator.Properties.Settings.Default.voiceChanger_mixCount;
        private static float lowestPitch = slCommunicator.Properties.Settings.Default.voiceChanger_minPitch;
        private static float pitchIncrement = slCommunicator.Properties.Settings.Default.voiceChanger_pitchIncrement;

        private MixingSampleProvider mixersp;
        private NAudio.Wave.IWaveProvider outputwave;
        
        #region Events
        public bool bEnabled { get; set; }
        public event EventHandler<WaveInEventArgs> OutputAvailable;
        #endregion Events
        BufferedWaveProvider[] recorders = new BufferedWaveProvider[mixCount];
        EffectStream[] estreams = new EffectStream[mixCount];
        SuperPitch[] epitch = new SuperPitch[mixCount];

        public LVoice(WaveFormat wf)
        {
            this.bEnabled = slCommunicator.Properties.Settings.Default.voiceChanger_bEnable;
            for (int i = 0; i < mixCount; i++)
            {
                recorders[i] = new BufferedWaveProvider(wf);
                // Dropping data on overflow keeps AddSamples from throwing when the mix is read
                // more slowly than input arrives.
                recorders[i].DiscardOnBufferOverflow = true;
                estreams[i] = new EffectStream(recorders[i].ToSampleProvider());

                epitch[i] = new SuperPitch();
                // Slider 1 of each SuperPitch gets a rising value, so with a lowest pitch of -2
                // and an increment of 1, three copies get -2, -1 and 0.
                epitch[i].Sliders[1].Value = lowestPitch + (i * pitchIncrement);
                estreams[i].UpdateEffectChain(epitch[i]);
            }

            mixersp = new MixingSampleProvider(estreams);
            outputwave = new WaveFloatTo16Provider(new StoWProvider(mixersp));
        }

        public NAudio.Wave.ISampleProvider OutputSampleProvider
        {
            get { return mixersp; }
        }

        public NAudio.Wave.IWaveProvider OutputWaveProvider
        {
            get { return outputwave; }
        }

        public void DataAvailable(object sender, WaveInEventArgs e)
        {
            if (OutputAvailable == null)
                return;

            if (this.bEnabled == true)
            {
                foreach (var recorder in recorders)
                    recorder.AddSamples(e.Buffer, 0, e.BytesRecorded);

                byte[] data = new byte[e.BytesRecorded];
                // Asking for e.BytesRecorded bytes keeps the output the same length as the
                // captured block, while the 16-bit converter pulls twice that many float bytes
                // from the mix.
                int readcount = OutputWaveProvider.Read(data, 0, data.Length);
                OutputAvailable(sender, new WaveInEventArgs(data, readcount));
            }
            else
                OutputAvailable(sender, e);
        }
    }

    public class StoWProvider : IWaveProvider //float wave provider
    {
        private NAudio.Wave.ISampleProvider source;
        public StoWProvider(ISampleProvider isp)
        {
            this.source = isp;
        }

        public WaveFormat WaveFormat
        {
            get { return source.WaveFormat; }
        }

        /// <summary>
        /// The count bytes are read as count / 4 floats, and the returned byte count is four times
        /// the number of samples actually delivered.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) //read as float array
        {
            var samples = new float[count / 4];
            var read = source.Read(samples, 0, samples.Length);
            Buffer.BlockCopy(samples, 0, buffer, offset, count);
            return read*4;
        }
    }
}
