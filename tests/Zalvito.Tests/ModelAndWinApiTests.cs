/*
 * Checks two model helpers that need no window: Feedback copying client details from an
 * ActionClientInfo, and HotKey turning its modifier and key into display text.
 */
using System.Windows.Forms;
using Xunit;
using Zalvito.Service.Models;
using Zalvito.Service.Net;
using Zalvito.WinAPI;

namespace Zalvito.Tests
{
    /// <summary>
    /// Zalvito.Service.Models and Zalvito.WinAPI helpers that run without a window.
    /// </summary>
    public class ModelAndWinApiTests
    {
        [Fact]
        public void Feedback_LoadClientInfoKeepsTheAppTypeNumber()
        {
            var feedback = new Feedback();
            // LoadClientInfo keeps AppType as a number, and the test expects ClientAppType.Desktop
            // to arrive as 1 while the IP is copied unchanged.
            feedback.LoadClientInfo(new ActionClientInfo { IP = "127.0.0.1", AppCode = "C", AppType = ClientAppType.Desktop, AppVersion = "1.0", AppStore = "S" });
            Assert.Equal(1, feedback.AppType);
            Assert.Equal("127.0.0.1", feedback.IP);
        }

        [Fact]
        public void HotKey_ToString()
        {
            // None alone prints "None", a lone modifier or key prints its name, and a modifier
            // with a key prints both joined by " + ", modifier first.
            Assert.Equal("None", new HotKey(1, KeyModifiers.None, Keys.None).ToString());
            Assert.Equal("F5", new HotKey(1, KeyModifiers.None, Keys.F5).ToString());
            Assert.Equal("Control", new HotKey(1, KeyModifiers.Control, Keys.None).ToString());
            Assert.Equal("Control + A", new HotKey(1, KeyModifiers.Control, Keys.A).ToString());
        }
    }
}
