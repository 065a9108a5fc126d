/*
 * Plays sound effects through a pool of child AudioSources and keeps one separate music source.
 * Start sorts the children by whether they already hold a clip, and PlaySound picks an idle pooled
 * source. Reset stops the effects and restarts the music after half a second. The static Play
 * calls look the manager up by the "sounds" tag on every call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip Gun, Error, Use, DoorOpen, DoorClose, OverloadNarration;

        List<AudioSource> _clips;
        AudioSource _music;

        public enum ClipTypes
        {
            Gun,
            Error,
            Use,
            Overload
        }

        void Start()
        {
            _clips = new List<AudioSource>();

            for(int i=0; i<transform.childCount; ++i)
            {
                AudioSource c = transform.GetChild(i).GetComponent<AudioSource>();

                if(c == null) continue;
                // A child with no clip joins the effect pool, and one with a clip becomes the
                // music source; if several have clips, the last one wins.
                if(c.clip == null)
                {
                    _clips.Add(c);
                }
                else
                {
                    _music = c;
                }
            }
        }

        void Reset()
        {
            _music.Stop();
            StartMusic();
            
            foreach(AudioSource c in _clips)
            {
                c.Stop();
                c.clip = null;
            }
        }

        /// <summary>
        /// PlayOneShot needs no assigned clip. The first idle source plays the sound, and when
        /// every source is busy it is layered onto the first one.
        /// </summary>
        public void PlaySound(AudioClip clip)
        {
            foreach(AudioSource c in _clips)
            {
                if(!c.isPlaying)
                {
                    c.PlayOneShot(clip);
                    return;
                }
            }

            _clips[0].PlayOneShot(clip);
        }

        public void StartMusic()
        {
            _music.PlayDelayed(0.5f);
        }

        /// <summary>
        /// DoorOpen and DoorClose have no enum value, so they can only be played by passing the
        /// clip itself.
        /// </summary>
        public void PlaySound(ClipTypes type)
        {
            switch(type)
            {
                case ClipTypes.Gun:
                    PlaySound(Gun);
                    break;
                case ClipTypes.Error:
                    PlaySound(Error);
                    break;
                case ClipTypes.Use:
                    PlaySound(Use);
                    break;
                case ClipTypes.Overload:
                    PlaySound(OverloadNarration);
                    break;
            }
        }

        public static SoundManager Instance
        {
            get
            {
                return GameObject.FindGameObjectWithTag("sounds").GetComponent<SoundManager>();
            }
        }

        public static void Play(AudioClip clip)
        {
            Instance.PlaySound(clip);
        }

        public static void Play(ClipTypes type)
        {
            Instance.PlaySound(type);
        }
    }
}
