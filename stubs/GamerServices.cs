// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks. On the
// console this was Xbox LIVE (sign-in, trial and marketplace) and the Guide's system dialogs;
// neither can be had here. Profiles are local and offline, the marketplace is out of reach, the
// game stays in trial mode, and the Guide's dialogs are asked in the terminal the game was
// started from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { Warning, Alert }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        // No LIVE account here, so nothing may be bought.
        public bool AllowPurchaseContent { get { return false; } }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; internal set; }
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] Pads = new SignedInGamer[4];
        public SignedInGamer this[PlayerIndex index] { get { return Pads[(int)index]; } }
    }

    public static class Guide
    {
        static Task dialog;

        // Trial mode stays on: there is no marketplace to buy from. Only a test may set it.
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get { return dialog != null && !dialog.IsCompleted; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // Signs a local, offline profile in on each pad that has none, named after the user.
            for (int a = 0; a < Gamer.SignedInGamers.Pads.Length; a++)
            {
                if (Gamer.SignedInGamers.Pads[a] == null) Gamer.SignedInGamers.Pads[a] = new SignedInGamer { Gamertag = Environment.UserName };
            }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The marketplace can't be reached here: nothing was bought.");
        }

        static IAsyncResult Open<T>(Func<T> ask)
        {
            Task<T> task = Task.Run(ask);
            dialog = task;
            return task;
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> choices = buttons.ToList();
            return Open<int?>(() =>
            {
                Console.WriteLine(title);
                Console.WriteLine(text);
                for (int a = 0; a < choices.Count; a++) Console.WriteLine("  " + (a + 1) + ". " + choices[a] + (a == focusButton ? " (Enter)" : ""));
                // A number picks that button, an empty line the focused one; the end of input
                // cancels, as B did.
                while (true)
                {
                    string line = Console.In.ReadLine();
                    if (line == null) return null;
                    if (line.Trim() == "") return focusButton;
                    int pick;
                    if (int.TryParse(line.Trim(), out pick) && pick >= 1 && pick <= choices.Count) return pick - 1;
                }
            });
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return Open<string>(() =>
            {
                Console.WriteLine(title);
                Console.WriteLine(description + " [" + defaultText + "]");
                string line = Console.In.ReadLine();
                if (line == null) return null;
                return line == "" ? defaultText : line;
            });
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            // There is one device, so the choice is made at once.
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
