/*
 * Static entry points for callers passing raw pointers. CreateInstance must run first so that
 * receiver is set. SendCommand or HeartBeat then leaves its reply in the single shared
 * responseByteArray and returns its length, which the caller uses to size the buffer for
 * ReadResponse. Each call overwrites the previous reply, whichever receiver produced it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Ralvevex.Netcore.Utils;

namespace Ralvevex.Netcore.Core
{
    public class ReceiverExternal
    {
        static int ReceiverID = 0;
        static Receiver receiver;
        static List<Receiver> receivers = new List<Receiver>();
        internal static byte[] responseByteArray;

        public ReceiverExternal()
        {
        }
        
        /// <summary>
        /// Each call adds a Receiver and makes it the one SendCommand uses. The returned id is its
        /// index in receivers, and args is not read.
        /// </summary>
        public static int CreateInstance(IntPtr args, int argsSize) {
            receiver = new Receiver();
            receivers.Add(receiver);
            ReceiverID = receivers.Count-1;
            return ReceiverID;
        }

        public static int SendCommand(IntPtr messageByteArray, int messageByteArraySize)
        {
            var byteArray = new byte[messageByteArraySize];
            Marshal.Copy(messageByteArray, byteArray, 0, messageByteArraySize);
            responseByteArray = receiver.SendCommand(byteArray);
            return responseByteArray.Length;
        }
        
        /// <summary>
        /// The incoming bytes are copied but not read, and the reply is fixed.
        /// </summary>
        public static int HeartBeat(IntPtr messageByteArray, int messageByteArraySize)
        {
            var byteArray = new byte[messageByteArraySize];
            Marshal.Copy(messageByteArray, byteArray, 0, messageByteArraySize);
            responseByteArray = new byte[]{49, 48};
            return responseByteArray.Length;
        }
        
        /// <summary>
        /// Copies at most responseByteArrayExSize bytes, clamped to zero for a negative size, so a
        /// shorter buffer receives a truncated reply. Always returns 0.
        /// </summary>
        public static int ReadResponse(IntPtr responseByteArrayEx, int responseByteArrayExSize)
        {
            int length = Math.Max(0, Math.Min(responseByteArray.Length, responseByteArrayExSize));
            Marshal.Copy(responseByteArray, 0, responseByteArrayEx, length);
            return 0;
        }
    }
}
