// Stand-in for the video player plug-in (RenderHeads AVPro Video): plays no pictures. A clip's
// duration comes from its mp4 header ('mvhd'), playback time follows the engine's frames, and
// .srt subtitles are shown for the current time. Only the members that the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        bool IsPlaying();
        void Seek(float timeMs);
        void Rewind();
        float GetCurrentTimeMs();
        void SetVolume(float volume);
        float GetVolume();
        void MuteAudio(bool mute);
        bool IsMuted();
        bool IsBuffering();
        float GetBufferingProgress();
        int GetBufferedTimeRangeCount();
        bool GetBufferedTimeRange(int index, ref float startTimeMs, ref float endTimeMs);
        void CloseVideo();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        bool HasVideo();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        public string m_VideoPath;
        public MediaPlayerEvent Events = new MediaPlayerEvent();

        float durationMs, timeMs, volume = 1f;
        bool playing, muted, startedRaised, finished;
        readonly List<MediaPlayerEvent.EventType> pending = new List<MediaPlayerEvent.EventType>();
        List<(float start, float end, string text)> cues = new List<(float, float, string)>();

        public IMediaControl Control => this;
        public IMediaInfo Info => this;
        public string SubtitlePath { get; private set; }

        static string Resolve(FileLocation location, string path) =>
            location == FileLocation.RelativeToStreamingAssetsFolder ? Path.Combine(Application.streamingAssetsPath, path) : path;

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoPath = path;
            string file = Resolve(location, path);
            return Open(File.Exists(file) ? File.ReadAllBytes(file) : null, autoPlay);
        }

        public bool OpenVideoFromBuffer(byte[] buffer, bool autoPlay = true) => Open(buffer, autoPlay);

        bool Open(byte[] clip, bool autoPlay)
        {
            CloseVideo();
            durationMs = clip == null ? 0f : DurationMs(clip);
            if (durationMs <= 0f) return false;
            pending.Add(MediaPlayerEvent.EventType.ReadyToPlay);
            pending.Add(MediaPlayerEvent.EventType.FirstFrameReady);
            if (autoPlay) Play();
            return true;
        }

        /// <summary>The movie header's duration over its timescale (version 0 or 1 'mvhd' box).</summary>
        static float DurationMs(byte[] data)
        {
            for (int i = 4; i + 32 <= data.Length; i++)
            {
                if (data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd') continue;
                int v = i + 4;
                bool wide = data[v] == 1;
                int at = v + 4 + (wide ? 16 : 8);
                uint timescale = BigEndian(data, at, 4);
                ulong duration = wide ? ((ulong)BigEndian(data, at + 4, 4) << 32) | BigEndian(data, at + 8, 4) : BigEndian(data, at + 4, 4);
                return timescale == 0 ? 0f : duration * 1000f / timescale;
            }
            return 0f;
        }

        static uint BigEndian(byte[] d, int at, int n)
        {
            uint r = 0;
            for (int i = 0; i < n; i++) r = (r << 8) | d[at + i];
            return r;
        }

        public void CloseVideo()
        {
            durationMs = timeMs = 0f;
            playing = startedRaised = finished = false;
            pending.Clear();
        }

        public void Play()
        {
            if (durationMs <= 0f) return;
            if (finished) { timeMs = 0f; finished = false; }
            playing = true;
            if (!startedRaised) { startedRaised = true; pending.Add(MediaPlayerEvent.EventType.Started); }
        }

        public void Pause() => playing = false;
        public void Rewind(bool pause) { timeMs = 0f; finished = false; if (pause) Pause(); }
        public void Rewind() => Rewind(false);
        public bool IsPlaying() => playing;
        public void Seek(float ms) { timeMs = Mathf.Clamp(ms, 0f, durationMs); finished = false; }
        public float GetCurrentTimeMs() => timeMs;
        /// <summary>
        /// Volume and mute are only stored here and nothing is heard, whereas AVPro Video applies
        /// them to the clip's audio.
        /// </summary>
        public void SetVolume(float value) => volume = value;
        public float GetVolume() => volume;
        public void MuteAudio(bool mute) => muted = mute;
        public bool IsMuted() => muted;
        /// <summary>
        /// The buffering answers are fixed here (never buffering, progress 1, no ranges), whereas
        /// AVPro Video reports the actual buffering state.
        /// </summary>
        public bool IsBuffering() => false;
        public float GetBufferingProgress() => 1f;
        public int GetBufferedTimeRangeCount() => 0;
        public bool GetBufferedTimeRange(int index, ref float startTimeMs, ref float endTimeMs) => false;
        public float GetDurationMs() => durationMs;
        public bool HasVideo() => durationMs > 0f;

        public bool EnableSubtitles(FileLocation location, string path)
        {
            DisableSubtitles();
            string file = Resolve(location, path);
            if (!File.Exists(file)) return false;
            SubtitlePath = path;
            foreach (var block in File.ReadAllText(file).Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var lines = block.Trim('\n').Split('\n');
                int at = Array.FindIndex(lines, l => l.Contains("-->"));
                if (at < 0) continue;
                var times = lines[at].Split(new[] { "-->" }, StringSplitOptions.None);
                cues.Add((SrtMs(times[0]), SrtMs(times[1]), string.Join("\n", lines.Skip(at + 1))));
            }
            return true;
        }

        static float SrtMs(string stamp) =>
            (float)TimeSpan.ParseExact(stamp.Trim(), @"hh\:mm\:ss\,fff", CultureInfo.InvariantCulture).TotalMilliseconds;

        public void DisableSubtitles()
        {
            SubtitlePath = null;
            cues = new List<(float, float, string)>();
        }

        /// <summary>The cue at the current time, or "" between cues.</summary>
        public string GetSubtitleText() => cues.FirstOrDefault(c => timeMs >= c.start && timeMs < c.end).text ?? "";

        void Update()
        {
            if (playing)
            {
                timeMs = Math.Min(timeMs + Time.deltaTime * 1000f, durationMs);
                if (timeMs >= durationMs) { playing = false; finished = true; pending.Add(MediaPlayerEvent.EventType.FinishedPlaying); }
            }
            var raise = pending.ToList();
            pending.Clear();
            foreach (var e in raise) Events.Invoke(this, e, ErrorCode.None);
        }
    }

    /// <summary>
    /// Only holds a player reference, whereas AVPro Video's DisplayUGUI also draws the player's
    /// frames in the UI.
    /// </summary>
    public class DisplayUGUI : MonoBehaviour
    {
        public MediaPlayer CurrentMediaPlayer;
    }

    /// <summary>Shows the current subtitle cue of its player in its Text.</summary>
    public class SubtitlesUGUI : MonoBehaviour
    {
        [SerializeField] MediaPlayer _mediaPlayer;
        [SerializeField] Text _text;

        public void ChangeMediaPlayer(MediaPlayer player) => _mediaPlayer = player;

        void Update()
        {
            if (_text) _text.text = _mediaPlayer ? _mediaPlayer.GetSubtitleText() : "";
        }
    }
}

namespace RenderHeads.Media.AVProVideo.Demos
{
    /// <summary>The plug-in's demo player controller; the session keeps a reference to it.</summary>
    public class VCR : MonoBehaviour { }
}
