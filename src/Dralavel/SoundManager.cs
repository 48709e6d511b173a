/*
 * Plays sounds through a pool of AudioSource objects, kept per SoundType and capped at 12 for SE
 * and 5 for BGM. Play asks SetUp for a source. SetUp refuses when the clip is null or
 * Config.CanPlaySound is off; otherwise it picks or creates a source and sets its pitch from a
 * musical-scale step, its 2D/3D mode and an optional follow target. The caller gets back the
 * source's id for later SetUpThreeDSound calls, and Stop finds playing sources by type and clip
 * name. Sources are never removed, so an id is also the source's index in soundList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        int maxSEAudioCount = 12;
        int maxBGMAudioCount = 5;

        /// <summary>
        /// Semitone offsets of a major scale; index 0 is the base pitch and index 4 is seven
        /// semitones up.
        /// </summary>
        int[] musicalScaleList = new int[]
        {
            0,
            2,
            4,
            5,
            7,
            9,
            11
        };

        List<Audio> soundList = new List<Audio>();

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);
        }

        /// <summary>
        /// Convenience overload with no follow target.
        /// </summary>
        public int Play(SoundType type, AudioClip clip, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {
            return Play(type, clip, null, space, musicalScale, volume);
        }

        /// <summary>
        /// Returns -1 when nothing plays, either because the clip is null or because sound is off.
        /// The volume goes to PlayOneShot, not to the source's volume property.
        /// </summary>
        public int Play(SoundType type, AudioClip clip, Transform trackingTarget, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {

            var audio = SetUp(type, clip, trackingTarget, space, musicalScale);

            if (audio == null)
            {
                return -1;
            }

            audio.MyAudio.PlayOneShot(clip, volume);

            return audio.UniqueId;
        }

        public void Stop(SoundType type, string clipName, int id = -1)
        {
            // Matches on the clip stored by SetUp, so sounds whose clips share a name form one
            // group.
            var myAudioList = soundList.Where(n => n.Type == type && n.MyAudio.isPlaying && n.MyAudio.clip.name == clipName);

            if (myAudioList.Count() > 0)
            {
                if (id == -1)
                {
                    // With id -1, the match with the highest playback time is stopped.
                    var audio = myAudioList.OrderByDescending(n => n.MyAudio.time).First();
                    audio.Stop();
                }
                else
                {
                    // An id that is not in the matched group stops nothing.
                    var audio = myAudioList.FirstOrDefault(n => n.UniqueId == id);

                    if (audio == null)
                    {
                        return;
                    }

                    audio.Stop();
                }
            }
        }

        public bool SetUpThreeDSound(int audioId, float dopplerLevel, float spread, float maxDistance)
        {
            // The lookup is by id, so the source may since have been handed to another sound.
            var audio = GetAudio(audioId);

            if (audio == null)
            {
                return false;
            }

            audio.SetUpThreeDSound(dopplerLevel, spread, maxDistance);

            return true;
        }

        bool HasAudio(SoundType type)
        {
            return soundList.Any(n => n.Type == type);
        }

        Audio SetUp(SoundType type, AudioClip seClip, Transform trackingTarget, Space space = Space.TwoD, int musicalScale = 0)
        {
            if (seClip == null)
            {
                return null;
            }

            // With sound turned off, no source is created or changed and Play reports -1.
            if (SingletonMonoBehaviour<Config>.Instance.CanPlaySound == false)
            {
                return null;
            }

            var audio = GetAudio(type);

            audio.MyAudio.clip = seClip;

            // Steps outside the table are clamped to 0..6. Step 4 gives 7 semitones and a pitch of
            // 2^(7/12) ≈ 1.498; step 0 gives 1.
            musicalScale = Mathf.Clamp(musicalScale, 0, musicalScaleList.Length - 1);
            audio.MyAudio.pitch = Mathf.Pow(2, musicalScaleList[musicalScale] / 12f);

            audio.InitSpace(space);

            if (trackingTarget != null)
            {
                audio.RegisterTarget(trackingTarget);
            }
            else
            {
                audio.ReleaseTarget();
            }

            return audio;
        }

        /// <summary>
        /// Grows the pool for the type until it reaches the cap, then reuses an idle source; when
        /// all are busy it takes the one with the lowest playback time. A type other than SE or BGM
        /// gets no cap check, so after its first source it always reuses that one.
        /// </summary>
        Audio GetAudio(SoundType type)
        {
            if (HasAudio(type) == false)
            {
                return CreateNewAudio(type);
            }

            var typeAudios = soundList.Where(n => n.Type == type);


            if (type == SoundType.SE)
            {
                if (typeAudios.Count() < maxSEAudioCount)
                {
                    return CreateNewAudio(type);
                }
            }

            if (type == SoundType.BGM)
            {
                if (typeAudios.Count() < maxBGMAudioCount)
                {
                    return CreateNewAudio(type);
                }
            }

            var audio = typeAudios.FirstOrDefault(n => n.MyAudio.isPlaying == false);

            if (audio != null)
            {
                return audio;
            }

            return typeAudios.OrderBy(n => n.MyAudio.time).First();

        }

        Audio GetAudio(int uniqueId)
        {
            // Ids are list indices because soundList only grows and each Audio gets the count at
            // its creation. Anything outside 0..Count-1 returns null.
            if (uniqueId < 0 || soundList.Count <= uniqueId)
            {
                return null;
            }

            var audio = soundList[uniqueId];

            if (audio.UniqueId == uniqueId)
            {
                return audio;
            }

            Debug.LogError("error. can't get audio. id:" + uniqueId);
            return null;
        }

        Audio CreateNewAudio(SoundType type)
        {
            // The id equals soundList.Count before Add, so the fourth source gets 3.
            var audio = new Audio(type, soundList.Count);

            // Sources become children of the manager's GameObject.
            audio.MyAudio.transform.SetParent(transform);

            soundList.Add(audio);

            return audio;
        }

        class Audio
        {
            public Audio(SoundType _type, int id)
            {
                Type = _type;
                UniqueId = id;

                // Each Audio owns a new GameObject, named after its type, that holds the
                // AudioSource.
                MyAudio = new GameObject(Type.ToString()).AddComponent<AudioSource>();
                MyAudio.playOnAwake = false;

                if (Type == SoundType.SE)
                {
                    MyAudio.loop = false;
                }

                if (Type == SoundType.BGM)
                {
                    MyAudio.loop = true;
                }
            }

            public int UniqueId
            {
                get;
                private set;
            }

            public SoundType Type
            {
                get;
                private set;
            }

            public AudioSource MyAudio
            {
                get;
                private set;
            }

            TargetTracker tracker;

            public void InitSpace(Space space)
            {
                // TwoD makes the source fully 2D. ThreeD makes it fully positional, with no
                // doppler, a 20-unit max distance and custom rolloff.
                if (space == Space.TwoD)
                {
                    MyAudio.spatialBlend = 0;
                }

                if (space == Space.ThreeD)
                {
                    MyAudio.spatialBlend = 1;
                    MyAudio.dopplerLevel = 0;
                    MyAudio.maxDistance = 20;

                    MyAudio.rolloffMode = AudioRolloffMode.Custom;
                }
            }

            public void SetUpThreeDSound(float dopplerLevel, float spread, float maxDistance)
            {
                // Doppler is clamped to 0..5 and spread to 0..360 degrees; maxDistance is taken as
                // given.
                MyAudio.dopplerLevel = Mathf.Clamp(dopplerLevel, 0, 5);
                MyAudio.spread = Mathf.Clamp(spread, 0f, 360f);
                MyAudio.maxDistance = maxDistance;

                MyAudio.rolloffMode = AudioRolloffMode.Custom;
            }

            public void RegisterTarget(Transform target)
            {
                // The TargetTracker is added at most once per source and reused on later plays.
                if (tracker == null)
                {
                    tracker = MyAudio.gameObject.AddComponent<TargetTracker>();
                }

                tracker.UpdateTargetInTheMoment(target);
                tracker.UpdateIsSyncDirection(false);
                tracker.UpdateIsTrack(true);

                tracker.enabled = true;
            }

            /// <summary>
            /// A source reused for a sound with no target stops following the last one.
            /// </summary>
            public void ReleaseTarget()
            {
                if (tracker != null)
                {
                    tracker.enabled = false;
                }
            }

            /// <summary>
            /// Also stops following the target, so an idle source stays where it is.
            /// </summary>
            public void Stop()
            {
                MyAudio.Stop();

                if (tracker != null)
                {
                    tracker.UpdateIsTrack(false);
                    tracker.enabled = false;
                }
            }
        }

        public enum Space
        {
            TwoD,

            ThreeD
        }
    }
}
