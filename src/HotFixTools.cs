/*
 * Shared helpers: serializing a protobuf message to a byte array through one reused stream, and
 * replacing a button's click handler.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Google.Protobuf;
using Proto.HotFix;
namespace HotFix
{
    public static class HotFixTools
    {
        public static byte[] NetMessageToBytes(IMessage aMessage)
        {
            // Resetting the position and length of the reused stream keeps bytes from a longer
            // earlier message out of the result. ToArray copies only the bytes just written.
            Msgmem.Position = 0;
            Msgmem.SetLength(0);
            aMessage.WriteTo(Msgmem);
            return Msgmem.ToArray();
        }

        private static System.IO.MemoryStream Msgmem = new System.IO.MemoryStream();

        public static void ButtonAddListener(this Button aButton, UnityAction CallFun)
        {
            // Clearing first means repeated calls leave exactly one script-added click callback.
            // UnityEvent's RemoveAllListeners does not remove listeners set in the Inspector.
            aButton.onClick.RemoveAllListeners();
            aButton.onClick.AddListener(CallFun);
        }
    }
}
