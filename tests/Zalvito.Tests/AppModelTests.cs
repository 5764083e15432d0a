/*
 * Checks three parts of the app that load without WPF. Favourites with hot keys are saved to JSON
 * and parsed back. A session is built from a login reply; the test checks what it derives and that
 * it creates a per-user folder. The WAV player decodes and seeks an in-memory wave with no audio
 * device. MakeWave builds the silent test wave that the player tests open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NAudio.Utils;
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalvito.Media;
using Zalvito.Service.Alrazo.App.Models;
using Zalvito.WinAPI;

namespace Zalvito.Tests
{
    /// <summary>
    /// The app's classes that load without WPF: favourites with hot keys, and the player's
    /// decoding.
    /// </summary>
    public class AppModelTests
    {
        [Fact]
        public void HotKeyMediaInfo_FavouritesAndHotKeysSurviveTheirJson()
        {
            // The first favourite has no file path, and the test gives it a hot key. The second
            // favourite has a path but no hot key.
            var favourite = HotKeyMediaInfo.CreateFromMediaInfo(new MediaInfo("掌声", "clap.wav", null));
            favourite.MediaHotKey = new HotKey(42, KeyModifiers.Control | KeyModifiers.Alt, Keys.F3);
            var saved = new JArray { favourite.ToJson(), HotKeyMediaInfo.CreateFromMediaInfo(new MediaInfo("笑声", "laugh.mp3", "/services/laugh.mp3")).ToJson() };

            // The test turns the array into text and parses it again, so ParseJson sees what a
            // saved file would hold.
            var read = JArray.Parse(saved.ToString()).Select(HotKeyMediaInfo.ParseJson).ToList();

            Assert.Equal("掌声", read[0].Title);
            Assert.True(read[0].IsSameMedia(favourite));
            Assert.Equal(favourite.MediaHotKey.ToString(), read[0].MediaHotKey.ToString());
            Assert.Equal(42, read[0].MediaHotKey.ID);
            // A favourite saved without a hot key reads back with hot key ID 0.
            Assert.Equal(0, read[1].MediaHotKey.ID);
            Assert.Equal("/services/laugh.mp3", read[1].FilePath);
        }

        [Fact]
        public void HotKeyMediaInfo_BadEntryGivesNull()
        {
            // A HotKeyID that is not a number makes ParseJson return null instead of throwing.
            Assert.Null(HotKeyMediaInfo.ParseJson(new JObject { ["Title"] = "x", ["HotKeyID"] = "not a number" }));
        }

        [Fact]
        public void ClientAppSession_DerivesTheTokenSecretAndMakesTheUserFolder()
        {
            // A fresh folder name for each run keeps runs apart, and the finally block removes it.
            string folder = Path.Combine(Path.GetTempPath(), "zalvito-" + Guid.NewGuid().ToString("N"));
            var reply = new JObject { ["UID"] = 42, ["NickName"] = "小明", ["Token"] = "T1", ["AuthExpiration"] = "2030-01-02 03:04:05" };
            try
            {
                var session = new Zalvito.Service.Alrazo.App.ClientAppSession("bob", "pwdhash", reply, folder);

                Assert.Equal(42, session.UID);
                Assert.Null(session.AuthType);
                Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), session.AuthExpiration);
                // The token secret is the SHA-256 of the token followed by the password hash, here
                // "T1pwdhash".
                Assert.Equal(Cryptography.EncryptSHA256("T1pwdhash"), session.TokenSecret);
                Assert.True(Directory.Exists(session.UserSettingDirectoryPath));
                // A reply that holds only a Token is refused with InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => new Zalvito.Service.Alrazo.App.ClientAppSession("bob", "p", new JObject { ["Token"] = "T" }, folder));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Builds a silent 8 kHz, 16-bit mono WAV in memory. That format is 16000 bytes per second,
        /// so 1500 ms gives 24000 zero bytes.
        /// </summary>
        internal static MemoryStream MakeWave(int milliseconds)
        {
            var stream = new MemoryStream();
            var format = new WaveFormat(8000, 16, 1);
            // IgnoreDisposeStream keeps the MemoryStream open when the writer is disposed.
            // Disposing the writer is what finishes the header.
            using (var writer = new WaveFileWriter(new IgnoreDisposeStream(stream), format))
            {
                var samples = new byte[format.AverageBytesPerSecond * milliseconds / 1000];
                writer.Write(samples, 0, samples.Length);
            }
            // The position goes back to the start so that a reader begins at the RIFF header.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void WavePlayer_OpensAWaveAndSeeksWithoutADevice()
        {
            var player = new WavePlayer();
            using (var wave = MakeWave(1500))
            {
                Assert.True(player.Open(wave, WaveType.Wav));
                // Precision 0 compares the length rounded to whole milliseconds.
                Assert.Equal(1500, player.TotalTime.TotalMilliseconds, 0);
                player.CurrentTime = TimeSpan.FromMilliseconds(500);
                Assert.Equal(500, player.CurrentTime.TotalMilliseconds, 0);
                player.Stop();
                // Stop also rewinds to zero, not only the play state.
                Assert.Equal(TimeSpan.Zero, player.CurrentTime);
                Assert.Equal(PlaybackState.Stopped, player.PlayState);
                player.Close();
                // After Close the player reports no length.
                Assert.Equal(TimeSpan.Zero, player.TotalTime);
            }
        }

        [Fact]
        public void WavePlayer_RefusesDataItCannotDecode()
        {
            var player = new WavePlayer();
            // Eight arbitrary bytes are not a RIFF header, so Open returns false and no length is
            // set.
            Assert.False(player.Open(new MemoryStream(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }), WaveType.Wav));
            Assert.Equal(TimeSpan.Zero, player.TotalTime);
        }
    }
}
