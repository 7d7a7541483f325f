// Stand-in of DarkTonic Master Audio (not the library): sound is a device here, so it only keeps which groups, buses and playlists exist, the volumes and what was asked to play.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        static readonly Dictionary<string, MasterAudioGroup> s_Groups = new Dictionary<string, MasterAudioGroup>();

        /// <summary>The buses, as set up on the Master Audio object.</summary>
        public static readonly List<GroupBus> GroupBuses = new List<GroupBus>();
        /// <summary>The playlists known to Master Audio.</summary>
        public static readonly List<Playlist> MusicPlaylists = new List<Playlist>();

        internal static void Register(MasterAudioGroup group) { s_Groups[group.name] = group; }

        internal static void Unregister(MasterAudioGroup group)
        {
            MasterAudioGroup g;
            if (s_Groups.TryGetValue(group.name, out g) && g == group) s_Groups.Remove(group.name);
        }

        public static bool SoundGroupExists(string sType) { return GrabGroup(sType, false) != null; }

        public static MasterAudioGroup GrabGroup(string sType, bool logIfMissing = true)
        {
            MasterAudioGroup g;
            if (sType != null && s_Groups.TryGetValue(sType, out g) && g != null) return g;
            if (logIfMissing) Debug.LogError("Could not grab Sound Group '" + sType + "' because it does not exist in this scene.");
            return null;
        }

        /// <summary>Plays a variation of the group (any when variationName is empty); false when the group does not exist.</summary>
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            MasterAudioGroup g = GrabGroup(sType, false);
            if (g != null) g.Played.Add(variationName ?? string.Empty);
            return g != null;
        }

        public static void StopAllOfSound(string sType) { }

        public static GroupBus GrabBusByName(string busName) { return GroupBuses.Find(b => b.busName == busName); }

        /// <summary>Sets the bus volume (no fade is heard, so it is reached at once).</summary>
        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime)
        {
            GroupBus bus = GrabBusByName(busName);
            if (bus != null) bus.volume = newVolume;
        }

        public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
        {
            Playlist p = MusicPlaylists.Find(l => l.playlistName == playlistName);
            if (p == null && logErrorIfNotFound) Debug.LogError("Could not find Playlist '" + playlistName + "'.");
            return p;
        }
    }

    public class GroupBus
    {
        public string busName;
        public float volume = 1f;
    }

    [Serializable]
    public class Playlist
    {
        public string playlistName;
    }

    /// <summary>A sound group; known to Master Audio by its GameObject's name while it exists.</summary>
    public class MasterAudioGroup : MonoBehaviour
    {
        /// <summary>The variations asked to play in this group, in order (empty: the group's own choice).</summary>
        public readonly List<string> Played = new List<string>();

        void Awake() { MasterAudio.Register(this); }
        void OnDestroy() { MasterAudio.Unregister(this); }
    }

    /// <summary>Brings sound groups (its children) and playlists with a prefab; they exist while it does.</summary>
    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        public List<Playlist> musicPlaylists = new List<Playlist>();

        void Awake() { MasterAudio.MusicPlaylists.AddRange(musicPlaylists); }
        void OnDestroy() { MasterAudio.MusicPlaylists.RemoveAll(musicPlaylists.Contains); }
    }

    [Serializable]
    public class AudioEventGroup { }

    /// <summary>The player's saved volume settings.</summary>
    public static class PersistentAudioSettings
    {
        public static float? MusicVolume { get; set; }
        public static float? MixerVolume { get; set; }
    }

    /// <summary>Plays a playlist; here it keeps the volume, the playlist and the clip last asked for.</summary>
    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> s_Instances = new List<PlaylistController>();

        public delegate void SongEndedEventHandler(string songName);

        /// <summary>Raised when a song ends; nothing is heard here, so no song ends by itself.</summary>
        public event SongEndedEventHandler SongEnded;

        public float _playlistVolume = 1f;

        public float PlaylistVolume { get { return _playlistVolume; } set { _playlistVolume = value; } }

        /// <summary>The playlist last changed to (null: none yet).</summary>
        public string PlaylistName { get; private set; }

        /// <summary>The clip last triggered (null: none yet).</summary>
        public string ClipName { get; private set; }

        /// <summary>The clips triggered, in order.</summary>
        public readonly List<string> Played = new List<string>();

        void Awake() { s_Instances.Add(this); }

        void OnDestroy() { s_Instances.Remove(this); }

        public static PlaylistController InstanceByName(string playlistControllerName)
        {
            return s_Instances.Find(p => p != null && p.name == playlistControllerName);
        }

        /// <summary>Sets the volume (reached at once), then calls back.</summary>
        public void FadeToVolume(float targetVolume, float fadeTime, Action callback = null)
        {
            _playlistVolume = targetVolume;
            if (callback != null) callback();
        }

        public void TriggerPlaylistClip(string clipName)
        {
            ClipName = clipName;
            Played.Add(clipName);
        }

        public void ForceChangePlaylist(string playlistName) { PlaylistName = playlistName; }
    }
}
