using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuasaNia
{
    /// <summary>
    /// This is the group of SFX for the theme i.e. a coloured section of the table
    /// </summary>

    public class Theme
    {
        /// <summary>
        /// The name of the theme
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Json.NET maps JSON keys to these member names. When reading, the match ignores case, so
        /// a key "Image" still fills this lowercase property.
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// EndofSession below is a public field, not a property. Json.NET still reads and writes it
        /// by default, so renaming it changes the JSON key.
        /// </summary>
        public List<sfxfile> EndOfSessionFiles { get; set; }
        /// <summary>
        /// The end of session sound fx. This plays regadless of automatic or manual selection
        /// </summary>
        public sfxfile EndofSession;

        /// <summary>
        /// Json.NET leaves members missing from the JSON at null, so these lists can be null rather
        /// than empty.
        /// </summary>
        public List<sfxfile> PatternOfLifeFiles { get; set; }

        /// <summary>
        /// A list of sound fx that can be played
        /// </summary>
        public List<sfxfile> SoundFXFiles { get; set; } 
    }
    /// <summary>
    /// The top level theme type i.e. a set of themes. E.g. Military, Medical
    /// </summary>
    public class Type
    {
        /// <summary>
        /// Name of the type
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// List of sound fx for this type
        /// </summary>
        public List<sfxfile> Effects { get; set; }
    }
    /// <summary>
    /// The sound fx file to play
    /// </summary>
    public class sfxfile
    {
        /// <summary>
        /// The button that this file is attached to
        /// </summary>
        public string Button { get; set; }

        /// <summary>
        /// The name of hte file
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// the system full path to the file
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// This is a list of tags that the file has within its name
        /// </summary>
        public List<string> Tags { get; set; }

        /// <summary>
        /// The QSys playback path
        /// </summary>
        public string QSYSPath { get; set; }
    }
}
