using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// manages player settings
/// </summary>
public class OptionSettingsManager : Singleton<OptionSettingsManager>
{
    /// <summary>
    /// data for player's settings.
    /// can compare equality with other GameOptionSettings.
    /// as a static property <see cref="Default"/>, can be retrieved as the default setting where values are
    /// master volume 1
    /// music volume 0.75
    /// sfx volume 0.75
    /// vibration yes
    /// </summary>
    [Serializable]
    public struct GameOptionSettings
    {
        /// <summary>
        /// ship and ship's turret's indexes
        /// </summary>
        [Serializable]
        public struct ShipSelection
        {
            public int shipIndex;
            public int turretIndex;

            /// <summary>
            /// Index 0 means the ship; any other index means the turret.
            /// </summary>
            public int this[int i]
            {
                get
                {
                    return i == 0 ? shipIndex : turretIndex;
                }
                set
                {
                    if (i == 0)
                        shipIndex = value;
                    else
                        turretIndex = value;
                }
            }

            public static implicit operator int[] (ShipSelection l)
            {
                return new int[] { l.shipIndex, l.turretIndex };
            }

            /// <summary>
            /// Needs at least two elements; only the first two are read.
            /// </summary>
            public static implicit operator ShipSelection(int[] l)
            {
                return new ShipSelection() { shipIndex = l[0], turretIndex = l[1] };
            }
        }

        /// <summary>
        /// volume level for master audio mixer
        /// </summary>
        public float masterVolume;

        /// <summary>
        /// music volume level for music audio mixer group
        /// </summary>
        public float musicVolume;

        /// <summary>
        /// sfx volume level for sfx audio mixer group
        /// </summary>
        public float sfxVolume;

        /// <summary>
        /// is vibration on touch enabled
        /// </summary>
        public bool enableVibration;

        /// <summary>
        /// available ship and ship turrets
        /// </summary>
        public ShipSelection[] selection;

        /// <summary>
        /// the last name i entered in the records
        /// </summary>
        public string lastName;

        /// <summary>
        /// Gets a value indicating whether this instance equals with other
        /// values only compares masterVolume, music volume, sfx volumes and enable vibration
        /// </summary>
        /// <param name="other">the other</param>
        /// <returns>whether this instance equals with other</returns>
        public bool Equals(GameOptionSettings other)
        {
            // selection and lastName are left out, so two settings that differ only in those still
            // count as equal.
            return
                masterVolume.Equals(other.masterVolume) &&
                musicVolume.Equals(other.musicVolume) &&
                sfxVolume.Equals(other.sfxVolume) &&
                enableVibration.Equals(other.enableVibration);
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static GameOptionSettings Default
        {
            get
            {
                // selection and lastName stay null here, so GetData keeps them null when nothing
                // is stored.
                return new GameOptionSettings
                {
                    masterVolume = 1,
                    musicVolume = 0.75f,
                    sfxVolume = 0.75f,
                    enableVibration = true
                };
            }
        }
    }

    /// <summary>
    /// These PlayerPrefs keys hold saved data; renaming them leaves what is already stored
    /// unreadable.
    /// </summary>
    const string MASTER_VOLUME = "g001-16/MasterVolume";
    const string MUSIC_VOLUME = "g001-16/MusicVolume";
    const string SFX_VOLUME = "g001-16/SfxVolume";
    const string VIBRATION = "g001-16/EnableVibration";
    const string SELECTION = "g001-16/Selection";
    const string LAST_NAME = "g001-16/LastName";

    /// <summary>
    /// The settings file name
    /// </summary>
    public string SettingsFileName = "settings.ini";

    /// <summary>
    /// The master mixer
    /// </summary>
    [Header("Audio")]
    public AudioMixer MasterMixer;

    /// <summary>
    /// The minimum dB value
    /// </summary>
    public float DBRangeMin = -80;

    /// <summary>
    /// The maximum dB value
    /// </summary>
    public float DBRangeMax = 0;

    /// <summary>
    /// The data
    /// </summary>
    [HideInInspector]
    public GameOptionSettings Data;

    /// <summary>
    /// load options and apply it in start
    /// </summary>
    void Start()
    {
        // LoadOptions applies the data already, so the next line applies the same values a second
        // time.
        LoadOptions(d => Data = d);
        ApplyOptions(Data);
    }


    //public functions

    /// <summary>
	/// Applies the given options.
	/// </summary>
	/// <param name="options">The options.</param>
	public void ApplyOptions(GameOptionSettings options)
    {
        //set values to master mixer
        MasterMixer.SetFloat("masterVolume",
            Mathf.Lerp(DBRangeMin, DBRangeMax, options.masterVolume));
        // Volumes from 0 to 1 are mapped linearly onto the dB range: 0.75 with -80..0 gives -20
        // dB.
        MasterMixer.SetFloat("musicVolume",
            Mathf.Lerp(DBRangeMin, DBRangeMax, options.musicVolume));
        MasterMixer.SetFloat("sfxVolume",
            Mathf.Lerp(DBRangeMin, DBRangeMax, options.sfxVolume));

        //enable vibration
        GameManager.EnableVibration = options.enableVibration;
    }

    //reset values
    /// <summary>
    /// Resets to default.
    /// </summary>
    /// <param name="save">if set to <c>true</c> [save].</param>
    public void ResetToDefault(bool save = true)
    {
        Data = GameOptionSettings.Default;
        // Passing false changes only the data in memory; nothing is stored until SaveOptions is
        // called.
        if (save)
            SaveOptions();
    }

    /// <summary>
	/// Reads the data from PlayerPrefs, falling back to the defaults,
	/// passes it to the callback and applies the options retrieved
	/// </summary>
    public void LoadOptions(Action<GameOptionSettings> callback)
    {
        var data = GetData();
        // The callback runs before ApplyOptions, so Start sets Data before the values are used.
        callback(data);
        ApplyOptions(data);
    }

    /// <summary>
    /// Gets the last entered highscore record name
    /// </summary>
    /// <returns>the last entered name</returns>
    public string GetLastName()
    {
        // A stored name wins over the one in memory, which is used only when nothing is stored.
        return PlayerPrefs.GetString(LAST_NAME, Data.lastName);
    }


    //non public functions
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>the stored settings over the defaults</returns>
    GameOptionSettings GetData()
    {
        var defOptions = GameOptionSettings.Default;
        defOptions.masterVolume = PlayerPrefs.GetFloat(MASTER_VOLUME, defOptions.masterVolume);
        defOptions.musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME, defOptions.musicVolume);
        defOptions.sfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME, defOptions.sfxVolume);
        // Vibration is stored as an int; only exactly 1 reads back as enabled.
        defOptions.enableVibration = PlayerPrefs.GetInt(VIBRATION, defOptions.enableVibration ? 1 : 0) == 1;
        defOptions.lastName = PlayerPrefs.GetString(LAST_NAME, defOptions.lastName);

        var selec = PlayerPrefs.GetString(SELECTION, string.Empty);
        if (!string.IsNullOrEmpty(selec))
        {
            // The format is "ship|turret|ship|turret" for exactly two selections; fewer than four
            // parts throw, and extra parts are ignored.
            var sel = selec.Split('|');
            defOptions.selection = new GameOptionSettings.ShipSelection[] {
                new[] { int.Parse(sel[0]), int.Parse(sel[1]) },
                new [] { int.Parse(sel[2]), int.Parse(sel[3]) }
            };
        }

        return defOptions;
    }

    /// <summary>
    /// Saves the options.
    /// </summary>
    public void SaveOptions()
    {
        PlayerPrefs.SetFloat(MASTER_VOLUME, Data.masterVolume);
        PlayerPrefs.SetFloat(MUSIC_VOLUME, Data.musicVolume);
        PlayerPrefs.SetFloat(SFX_VOLUME, Data.sfxVolume);
        PlayerPrefs.SetInt(VIBRATION, Data.enableVibration ? 1 : 0);
        PlayerPrefs.SetString(LAST_NAME, Data.lastName);

        // A null selection leaves any previously stored value in place.
        if (Data.selection != null)
        {
            // Each selection is flattened to two ints and joined with '|', e.g. {1,2},{0,3} gives
            // "1|2|0|3". Aggregate throws on an empty array.
            var s = Data.selection.SelectMany(sel => (int[])sel).
                Select(i => i.ToString()).
                Aggregate((a, b) => string.Format("{0}|{1}", a, b));

            PlayerPrefs.SetString(SELECTION, s);
        }

        // Writes the pending PlayerPrefs changes to disk right away instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
}
