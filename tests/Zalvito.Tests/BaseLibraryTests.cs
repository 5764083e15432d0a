/*
 * Tests the base library. Settings saved by one SettingManager must be read back by a new one, and
 * removed values must read as defaults. Login history must be ordered, replaced by account and
 * persisted. Safe file writes must recover from interrupted swaps. Link rewriting in HTML must
 * finish, and SHA-256 must hash correctly. xUnit makes a new instance for each test, so each test
 * gets its own temporary folder, created in the constructor and deleted in Dispose. Because saving
 * runs in the background, tests that read back a file first call WaitForFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Zalvito.Tests
{
    /// <summary>
    /// Zalvito: settings, login history, safe files, hashing.
    /// </summary>
    public class BaseLibraryTests : IDisposable
    {
        /// <summary>
        /// One folder per instance, so each test's files stay apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zalvito-" + Guid.NewGuid().ToString("N"));

        public BaseLibraryTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        /// <summary>
        /// Save is asynchronous: waits until the file holds the expected text.
        /// </summary>
        internal static void WaitForFile(string path, string text)
        {
            // Polls up to 100 times every 50 ms, about five seconds in all. On timeout it returns
            // quietly, and the assertions that follow report the failure.
            for (int i = 0; i < 100 && !(File.Exists(path) && File.ReadAllText(path).Contains(text)); i++)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void SettingManager_ValuesWrittenByOneAreReadByANewOne()
        {
            string path = Path.Combine(this.folder, "settings.json");
            var writer = new SettingManager(path);
            writer.SetValue("Top", 12.5f, "MainWindow");
            writer.SetValue("Name", "声音", "MainWindow");
            WaitForFile(path, "声音");

            var reader = new SettingManager(path);
            Assert.Equal(12.5f, reader.GetFloatValue("Top", 0f, "MainWindow"));
            Assert.Equal("声音", reader.GetStringValue("Name", null, "MainWindow"));
            // A key that was never set reads back as the given default.
            Assert.Equal(7, reader.GetIntValue("Missing", 7, "MainWindow"));
        }

        [Fact]
        public void SettingManager_RemovedValuesReadTheirDefaults()
        {
            string path = Path.Combine(this.folder, "removed.json");
            // With false, this test calls Save itself after its changes.
            var writer = new SettingManager(path, false);
            writer.SetValue("Top", 3, "MainWindow");
            writer.SetValue("Left", 4, "MainWindow");
            writer.SetValues("Keys", new[] { "a" });
            // Three ways of removing are tried: RemoveValue, setting null, and SetValues with
            // null. Each must read back as its default.
            writer.RemoveValue("Top", "MainWindow");
            writer.SetValue("Left", null, "MainWindow");
            writer.SetValues("Keys", null);
            writer.Save();
            // The wait is for the section name, which stays in the file after its keys are
            // removed.
            WaitForFile(path, "MainWindow");

            var reader = new SettingManager(path);
            Assert.Equal(-1, reader.GetIntValue("Top", -1, "MainWindow"));
            Assert.Equal(-1, reader.GetIntValue("Left", -1, "MainWindow"));
            Assert.Null(reader.GetStringValue("Keys", null));
        }

        [Fact]
        public void SettingManager_UnreadableFileStartsEmpty()
        {
            string path = Path.Combine(this.folder, "broken.json");
            File.WriteAllText(path, "{ not json");
            var settings = new SettingManager(path, false);
            Assert.Equal("x", settings.GetStringValue("Any", "x"));
            // The unreadable file is gone from its path, and the manager starts with no values.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void LoginFormManager_AddsReplacesByAccountDeletesAndSaves()
        {
            var settings = new SettingManager(Path.Combine(this.folder, "login.json"), false);
            var manager = new LoginFormManager(settings);
            Assert.Empty(manager.UserLoginFormCollection);

            manager.AddLoginFormHistory(new LoginFormInfo(0, "alice", "p1"));
            // Bob's login is a minute older than the others.
            manager.AddLoginFormHistory(new LoginFormInfo(0, "bob", "p2") { LoginTime = DateTime.Now.AddMinutes(-1) });
            manager.AddLoginFormHistory(new LoginFormInfo(0, "carol", "p4"));
            manager.AddLoginFormHistory(new LoginFormInfo(0, "alice", "p3") { Token = "t", TokenSecret = "ts" });
            // Traced order: alice's second login replaces her first entry and moves to the front.
            // Carol comes next, and bob, the oldest login, is last even though he was added after
            // the first alice.
            Assert.Equal(new[] { "alice", "carol", "bob" }, manager.UserLoginFormCollection.Select(x => x.Account));

            manager.DeleteLoginFormHistory("carol");
            settings.Save();
            // Waits until the file holds the manager's full serialized text.
            WaitForFile(settings.Path, settings.ToString());

            // The next start reads the history back from the same file.
            var history = new LoginFormManager(new SettingManager(settings.Path, false)).UserLoginFormCollection;
            Assert.Equal(new[] { "alice", "bob" }, history.Select(x => x.Account));
            // Alice keeps the password from her replacing login.
            Assert.Equal(new[] { "p3", "p2" }, history.Select(x => x.Password));
            Assert.Equal("t", history[0].Token);
            Assert.Equal("ts", history[0].TokenSecret);

            // A login on a new manager whose history was not looked at first.
            var next = new LoginFormManager(new SettingManager(settings.Path, false));
            // The history loaded from the file is kept even though it was never read before this
            // add.
            next.AddLoginFormHistory(new LoginFormInfo(0, "dave", "p5"));
            Assert.Equal(new[] { "dave", "alice", "bob" }, next.UserLoginFormCollection.Select(x => x.Account));
        }

        [Fact]
        public async Task StringFormat_ReplaceLinkForHtmlEndsForAnHref()
        {
            string html = @"<a href=""http://example.com/a"">a</a><a href=""http://example.com/b"">b</a>";
            // Both overloads run on the input with two links. The test only checks that they
            // finish.
            var replace = Task.Run(() => html.ReplaceLinkForHtml("_blank") + html.ReplaceLinkForHtml("_blank", "http://t/"));
            // WhenAny returns the replace task only if it ends before the 10-second delay.
            Assert.Same(replace, await Task.WhenAny(replace, Task.Delay(10000)));
        }

        [Fact]
        public void FileSystem_SafeWriteThenRead()
        {
            string path = Path.Combine(this.folder, "data.txt");
            "第一".SaveStringWithSafe(path);
            // A longer temporary file left by a write that stopped before its swap.
            File.WriteAllText(path + FileSystem.TempSuffi, "一个更长的旧内容");
            FileSystem.SaveStringWithSafe("第二", path);
            Assert.Equal("第二", path.ReadStringWithSafe());
            // The temporary file is gone once the swap is done.
            Assert.False(File.Exists(path + FileSystem.TempSuffi));
            // A file that does not exist reads as null.
            Assert.Null(Path.Combine(this.folder, "none.txt").ReadStringWithSafe());
        }

        [Fact]
        public void FileSystem_ReadRecoversTheHiddenTemporaryFile()
        {
            // A write stopped between deleting the file and moving the hidden temporary file in.
            // (A leading dot is how Mono reports a hidden file; on Windows SetAttributes hides it.)
            string path = Path.Combine(this.folder, ".data.txt");
            // Only the hidden temporary file exists at this point.
            File.WriteAllText(path + FileSystem.TempSuffi, "保存中");
            File.SetAttributes(path + FileSystem.TempSuffi, FileAttributes.Hidden);

            Assert.Equal("保存中", path.ReadStringWithSafe());
            // Reading moves the recovered temporary file into place under the real name.
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void Cryptography_EncryptSHA256()
        {
            // This is the known SHA-256 digest of "abc". The result is lowercased so that the
            // letter case of the hex output does not matter.
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Cryptography.EncryptSHA256("abc").ToLower());
        }
    }
}
