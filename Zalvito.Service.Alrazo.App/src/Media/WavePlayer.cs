/*
 * Plays one WAV or MP3 clip at a time with NAudio. Open builds a reader and a volume-controlled
 * SampleChannel over the caller's stream. Play creates the WaveOutEvent output on first use and
 * then starts it, while Pause, Stop and Close act only on the parts that exist. Each Open begins
 * with Close, so the previous clip's output and reader are disposed before the next clip is built.
 * The volume lives in a field so it carries over to every newly opened clip.
 */
using System;
using System.IO;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace Zalvito.Media
{
    /// <summary>
    /// 音频格式
    /// </summary>
    public enum WaveType
    {
        Wav,
        Mp3
    }

    /// <summary>
    /// 音频播放器(NAudio)
    /// </summary>
    public class WavePlayer
    {
        private WaveStream _reader;
        private SampleChannel _channel;
        private IWavePlayer _output;
        /// <summary>
        /// Set while Stop or Close stops the output, so only a clip that ends by itself raises
        /// PlaybackStopped.
        /// </summary>
        private bool _stopRequested;
        private float _volume = 1f;

        /// <summary>
        /// 播放到结尾自行停止时发生
        /// </summary>
        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        /// <summary>
        /// 打开音频流, 不能解码时返回 false
        /// </summary>
        /// <param name="stream">音频数据</param>
        /// <param name="type">格式</param>
        public bool Open(Stream stream, WaveType type)
        {
            // Without this, Play would find the old output still set and play the old channel
            // instead of the new one.
            this.Close();
            try
            {
                // Any type other than Wav takes the Mp3 branch. Both readers throw on data they
                // cannot parse, and the catch below turns that into false.
                this._reader = type == WaveType.Wav ? (WaveStream)new WaveFileReader(stream) : new Mp3FileReader(stream);
                // The true argument forces stereo, so a mono source is played on both channels.
                this._channel = new SampleChannel(this._reader, true);
                this._channel.Volume = this._volume;
                return true;
            }
            catch (Exception)
            {
                // Disposes whatever was built before the failure, such as a reader created before
                // SampleChannel threw, so Play sees no clip at all.
                this.Close();
                return false;
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            // Nothing is open, or the last Open failed, so Play does nothing.
            if (this._channel == null)
            {
                return;
            }
            // The output is built once per opened clip and reused across Pause/Play and Stop/Play.
            // Close sets it back to null so the next clip gets a fresh one.
            if (this._output == null)
            {
                this._output = new WaveOutEvent();
                this._output.PlaybackStopped += this.Output_PlaybackStopped;
                this._output.Init(this._channel);
            }
            // Cleared on every Play so that a natural end is reported again after an earlier Stop.
            this._stopRequested = false;
            this._output.Play();
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            if (this._output != null)
            {
                this._output.Pause();
            }
        }

        /// <summary>
        /// 停止并回到开头
        /// </summary>
        public void Stop()
        {
            if (this._output != null)
            {
                // Set before stopping so the PlaybackStopped event that the output raises for this
                // stop is not passed on.
                this._stopRequested = true;
                this._output.Stop();
            }
            if (this._reader != null)
            {
                // Rewinds so the next Play starts at the beginning. Pause skips this step and
                // resumes where it left off.
                this._reader.CurrentTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// 关闭当前音频(不关闭传入的流)
        /// </summary>
        public void Close()
        {
            if (this._output != null)
            {
                this._stopRequested = true;
                // Unhooked before Dispose, together with the flag, so closing a clip never reaches
                // subscribers.
                this._output.PlaybackStopped -= this.Output_PlaybackStopped;
                this._output.Dispose();
                this._output = null;
            }
            if (this._reader != null)
            {
                this._reader.Dispose();
                this._reader = null;
            }
            // Nulling the channel makes Play a no-op until the next successful Open.
            this._channel = null;
        }

        /// <summary>
        /// 音量(0 到 1)
        /// </summary>
        public float Volume
        {
            get { return this._volume; }
            set
            {
                // The value is stored even when no clip is open, and Open copies it into each new
                // channel, so a volume set early still applies. The value is not clamped here.
                this._volume = value;
                if (this._channel != null)
                {
                    this._channel.Volume = value;
                }
            }
        }

        /// <summary>
        /// 总时长
        /// </summary>
        public TimeSpan TotalTime
        {
            get { return this._reader == null ? TimeSpan.Zero : this._reader.TotalTime; }
        }

        /// <summary>
        /// 当前位置
        /// </summary>
        public TimeSpan CurrentTime
        {
            get { return this._reader == null ? TimeSpan.Zero : this._reader.CurrentTime; }
            set
            {
                if (this._reader != null)
                {
                    this._reader.CurrentTime = value;
                }
            }
        }

        /// <summary>
        /// 播放状态
        /// </summary>
        public PlaybackState PlayState
        {
            // With no output yet, because nothing has been played since Open, this reports
            // Stopped.
            get { return this._output == null ? PlaybackState.Stopped : this._output.PlaybackState; }
        }

        private void Output_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Only a clip that ends by itself gets past this check. Stop and Close set the flag
            // first, and only the next Play clears it.
            if (!this._stopRequested && this.PlaybackStopped != null)
            {
                this.PlaybackStopped(this, e);
            }
        }
    }
}
