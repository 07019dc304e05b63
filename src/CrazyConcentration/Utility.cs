using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Windows.Forms;

namespace Selvivex.CrazyConcentration
{
    /// <summary>
    /// Static helpers for sound playback, the trial period and registration keys.
    /// </summary>
    internal class Utility
    {
        [Flags]
        public enum Flags
        {
            /// <summary>
            /// Values match the PlaySound SND_ constants. SND_SYNC is 0, so it cannot be tested
            /// with &amp;.
            /// </summary>
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010
        }
        
        [DllImport("CoreDll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int flags);

        static string Key = "REGISTRATION-SALT-PLACEHOLDER";

        Utility()
        {
            // Purposefully not publically creatable.
        }

        public static void PlaySound(byte[] sound)
        {
            if(!CrazyConcentration.DisableSound)
            {
                // SND_MEMORY makes the first argument the WAV bytes rather than a file name.
                // SND_ASYNC returns while the sound plays. The return value is ignored, so
                // failures are silent.
                WCE_PlaySoundBytes(sound, IntPtr.Zero, (int)(Flags.SND_MEMORY | Flags.SND_ASYNC));
            }
        }

        internal static bool IsRegistered()
        {
            // A missing value reads as "". That splits into a single part, so VerifyKey returns
            // false.
            return( VerifyKey(Registry.GetString(Registry.RootKey.LocalMachine, @"SOFTWARE\Selvivex\CrazyConcentration",
                                                 "Key")) );
        }

        /// <summary>
        /// Checks the expiry stored by StartTrial and shows a countdown box on every successful
        /// check. A missing value reads as 0, whose Second is 0, so it fails.
        /// </summary>
        internal static bool IsWithinTrialPeriod()
        {
            bool withinTrialPeriod = false;

            // Get the trial expiration date.
            long trialInfo = Registry.GetLong(Registry.RootKey.LocalMachine, @"SOFTWARE\Selvivex\CrazyConcentration", "TrialInfo");

            // Get this as a .NET datetime.
            DateTime curUTC = DateTime.UtcNow;
            DateTime expireUTC = DateTime.FromFileTimeUtc(trialInfo);
            
            // Use the seconds field to see if it's ours (64 bits is too much for the registry sometimes).
            if(expireUTC.Second == 1 &&  // this means it's ours since we force it to 1.
               curUTC <= expireUTC &&  // this means the trial period hasn't expired yet
               expireUTC <= curUTC.AddDays(7) ) // this means we (the user) haven't screwed with things 
            {
                TimeSpan remainingTrial = expireUTC - curUTC;
                // Days rounds down, so 3.5 days left shows "4 day(s)".
                MessageBox.Show("Your trial period will expire within " + (remainingTrial.Days+1) + " day(s).", "Trial Countdown");
                withinTrialPeriod = true;
            }

            return withinTrialPeriod;
        }

        /// <summary>
        /// Overwrites any earlier trial with now + 7 days and the seconds set to exactly 1.
        /// Example: 12:30:45 becomes 12:30:01.
        /// </summary>
        internal static void StartTrial()
        {
            // Give them a week of play.
            DateTime exiredTime = DateTime.UtcNow.AddDays(7);
            exiredTime = exiredTime.AddSeconds(-exiredTime.Second); // to force the seconds to zero.
            exiredTime = exiredTime.AddSeconds(1);  // to give it our key signature.
            long fileTimeExpireDate = exiredTime.ToFileTime();
            Registry.SetLong(Registry.RootKey.LocalMachine, @"SOFTWARE\Selvivex\CrazyConcentration",
                                        "TrialInfo", fileTimeExpireDate);
        }

        /// <summary>
        /// The key format is "CODE-HASH". There must be exactly two parts after splitting on '-',
        /// so a code containing a dash is rejected. HASH must equal the 8 upper-case hex digits of
        /// the hash of CODE plus Key. A null key throws.
        /// </summary>
        internal static bool VerifyKey(string key)
        {
            bool verified = false;

            // The format of the key is the number we're looking for, a dash, then a checksum validating it.  The checksum
            // is computed by hashing the key with this application's unique salt.
            string[] keys = key.ToUpper(CultureInfo.InvariantCulture).Split('-');
            if (keys.Length == 2)
            {
                string key1 = keys[0] + Key;
                string key2 = key1.GetHashCode().ToString("X8",CultureInfo.InvariantCulture);

                if (keys[1] == key2)
                {
                    verified = true;
                }
            }

            return verified;
        }
    }

}
