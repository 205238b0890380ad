// Stand-in for the Flash player's ActiveX control (namespace Flash) that WelcomePanel1 plays its welcome animation in:
// a renderer, not rebuilt. It plays nothing and reports no player version, so WelcomePanel1 takes its picture path.
using System.Windows.Forms;

namespace Flash
{
    public class _IShockwaveFlashEvents_FlashCallEvent
    {
        public string request;

        public _IShockwaveFlashEvents_FlashCallEvent(string request)
        {
            this.request = request;
        }
    }

    public delegate void _IShockwaveFlashEvents_FlashCallEventHandler(object sender, _IShockwaveFlashEvents_FlashCallEvent e);

    public class AxShockwaveFlash : Control
    {
        /// <summary>
        /// Requests of the movie; none come, as no movie plays.
        /// </summary>
        public event _IShockwaveFlashEvents_FlashCallEventHandler FlashCall;

        public string Movie { get; set; }

        /// <summary>
        /// The player's version (major version in bits 16-23); 0, no player.
        /// </summary>
        public int FlashVersion()
        {
            return 0;
        }

        public void Play()
        {
        }

        /// <summary>
        /// Calls a function of the movie; with no movie there is no answer.
        /// </summary>
        public string CallFunction(string request)
        {
            return null;
        }
    }
}
