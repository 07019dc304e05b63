/*
 * Loads four embedded WAV files into byte arrays once, at construction, and stores them in a slot
 * array indexed by the Sound enum. GetSound hands back the stored array for a value, so every play
 * reuses the bytes loaded here.
 */
using System;
using System.Reflection;
using System.IO;

namespace Selvivex.CrazyConcentration
{
    public class SoundCollection
    {
        public enum Sound
        {
            Open,
            Close,
            Disappear,
            Finish,
            /// <summary>
            /// Must stay last: its value, 4, sets the size of _sounds.
            /// </summary>
            NumSounds
        }

        /// <summary>
        /// Each slot holds a byte[], so every read casts it back.
        /// </summary>
        object[] _sounds;

        public SoundCollection()
        {
            _sounds = new Object[(int)Sound.NumSounds];

            // The resource name is the namespace plus the folder plus the file name;
            // GetManifestResourceStream returns null for an unknown name, which makes
            // stream.Length throw.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Sounds.Open.wav");
            _sounds[(int)Sound.Open] = new byte[stream.Length];
            stream.Read((byte[])_sounds[(int)Sound.Open], 0, ((byte[])_sounds[(int)Sound.Open]).Length);
            stream.Close();

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Sounds.Close.wav");
            _sounds[(int)Sound.Close] = new byte[stream.Length];
            stream.Read((byte[])_sounds[(int)Sound.Close], 0, ((byte[])_sounds[(int)Sound.Close]).Length);
            stream.Close();

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Sounds.Disappear.wav");
            _sounds[(int)Sound.Disappear] = new byte[stream.Length];
            stream.Read((byte[])_sounds[(int)Sound.Disappear], 0, ((byte[])_sounds[(int)Sound.Disappear]).Length);
            stream.Close();

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.CrazyConcentration.Sounds.Finish.wav");
            _sounds[(int)Sound.Finish] = new byte[stream.Length];
            stream.Read((byte[])_sounds[(int)Sound.Finish], 0, ((byte[])_sounds[(int)Sound.Finish]).Length);
            stream.Close();
        }

        /// <summary>
        /// Returns the shared array, not a copy. Passing NumSounds reads index 4 of a length-4
        /// array and throws IndexOutOfRangeException.
        /// </summary>
        public byte[] GetSound(Sound sound)
        {
            return((byte[])_sounds[(int)sound]);
        }

    }

    

}
