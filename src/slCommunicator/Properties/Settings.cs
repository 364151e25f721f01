/*
 * Exposes the program's user settings through ApplicationSettingsBase. Each property reads and
 * writes the base indexer under its own name and yields the attribute's default until it is set.
 */
using System.Configuration;

namespace slCommunicator.Properties
{
    /// <summary>
    /// The program's user-scoped settings with their defaults.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that access from several threads is
        /// serialized. All callers share this object, so a value set here, as the tests do, is seen
        /// by all later code.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool doEncoding { get { return (bool)this["doEncoding"]; } set { this["doEncoding"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool doCrypto { get { return (bool)this["doCrypto"]; } set { this["doCrypto"] = value; } }

        [UserScopedSetting, DefaultSettingValue("8")]
        public int audio_speexQuality { get { return (int)this["audio_speexQuality"]; } set { this["audio_speexQuality"] = value; } }

        /// <summary>
        /// When false, ConformUPnP leaves the router's forwards untouched, as
        /// TurnedOffLeavesTheRouterAlone checks.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool doConformUPnP { get { return (bool)this["doConformUPnP"]; } set { this["doConformUPnP"] = value; } }

        /// <summary>Milliseconds.</summary>
        [UserScopedSetting, DefaultSettingValue("5000")]
        public int UPnPDiscoveryTime { get { return (int)this["UPnPDiscoveryTime"]; } set { this["UPnPDiscoveryTime"] = value; } }

        /// <summary>
        /// These defaults match ToneComesOutAsTwoLowerVoices, which looks for two voices at -4 and
        /// -2 semitones: minPitch -4, then -4 + 2.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2")]
        public int voiceChanger_mixCount { get { return (int)this["voiceChanger_mixCount"]; } set { this["voiceChanger_mixCount"] = value; } }

        /// <summary>Semitones.</summary>
        [UserScopedSetting, DefaultSettingValue("-4")]
        public float voiceChanger_minPitch { get { return (float)this["voiceChanger_minPitch"]; } set { this["voiceChanger_minPitch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2")]
        public float voiceChanger_pitchIncrement { get { return (float)this["voiceChanger_pitchIncrement"]; } set { this["voiceChanger_pitchIncrement"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool voiceChanger_bEnable { get { return (bool)this["voiceChanger_bEnable"]; } set { this["voiceChanger_bEnable"] = value; } }

        /// <summary>
        /// Listener binds to this port. A value of 0 lets the system pick a free port, which
        /// Listener then reports as AssignedPort.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("47010")]
        public int listenPort { get { return (int)this["listenPort"]; } set { this["listenPort"] = value; } }
    }
}
