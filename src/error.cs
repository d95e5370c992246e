/*
 * Stores one message box request: player, request and show flags, pending async result, title,
 * text, button labels and icon.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Head_Shot_2
{
    class error
    {
        public PlayerIndex Player;
        public bool Requested;
        public bool Show;
        public IAsyncResult Result;
        public string Title;
        public string Text;
        public List<string> Buttons;
        public Microsoft.Xna.Framework.GamerServices.MessageBoxIcon Alert;
    }
}
