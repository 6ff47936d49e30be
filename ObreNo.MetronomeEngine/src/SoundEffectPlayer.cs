/*
 * Loads five bundled WAV resources into XNA SoundEffect objects once, at construction, and plays
 * one of them on request. Play without an argument, and any unmatched Sounds value, play the pop
 * sound.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace ObreNo.MetronomeEngine
{
    public class SoundEffectPlayer
    {
        private SoundEffect cowbellSound, chSound, lowClaveSound, popSound, ssSound ;

        public SoundEffectPlayer()
        {
            lock (this)
            {
                LoadSound("Resources/pop3.wav", out popSound);
                LoadSound("Resources/cowbell.wav", out cowbellSound);
                LoadSound("Resources/lowclave.wav", out lowClaveSound);
                LoadSound("Resources/ss.wav", out ssSound);
                LoadSound("Resources/ch.wav", out chSound);
            }
        }

        void LoadSound(string SoundFilePath, out SoundEffect Sound)
        {
            // Any failure while loading is swallowed and leaves the field null, so playing that
            // sound later throws NullReferenceException.
            Sound = null;
            try
            {
                System.Windows.Resources.StreamResourceInfo info = System.Windows.Application.GetResourceStream(new Uri(SoundFilePath, UriKind.Relative));
                // The stream is disposed once FromStream has read it.
                using (System.IO.Stream stream = info.Stream)
                {
                    Sound = SoundEffect.FromStream(stream);
                }
            }
            catch
            {
            }
        }

        public void Play()
        {
            popSound.Play();
        }

        public void Play(Sounds sound)
        {
            // SoftSnare plays ch.wav and SnareShot plays ss.wav.
            switch (sound)
            {
                case Sounds.Cowbell:
                    cowbellSound.Play();
                    break;
                case Sounds.SoftSnare:
                    chSound.Play();
                    break;
                case Sounds.LowClave:
                    lowClaveSound.Play();
                    break;
                case Sounds.Pop:
                    popSound.Play();
                    break;
                case Sounds.SnareShot:
                    ssSound.Play();
                    break;
                default:
                    popSound.Play();
                    break;
            }
        }
    }
}
