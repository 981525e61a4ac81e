/*
 * Maps action names to five socket slots and turns slot numbers into the socket id byte sent in
 * frames, setting 0x80 when the socket is not being opened and 0x40 when it is not being closed.
 * OpenSocket hands out the lowest free slot, reserving it only when the socket is to stay open.
 * When every slot is held, it reclaims the first one allocated more than five seconds ago.
 * GetOpenedSocket reuses an action's slot and GetCloseSocket releases it; 0xFF means no slot.
 */
using System;
using System.Collections.Generic;

namespace RENLAVO.SystemProtocol
{
    public class SocketIdsManagement
    {
        const double SOCKET_INACTIVE_TIMEOUT = 5000;

        const int MAX_OPENED_SOCKETS = 5;
        readonly string[] openedSockets = new string[MAX_OPENED_SOCKETS];

        /// <summary>
        /// Time each reserved slot was allocated. A slot holds an action and a timestamp together,
        /// and only AddSocketId writes them, so the timeout counts from allocation.
        /// </summary>
        readonly Dictionary<byte, DateTime> lastSocketUsage;


        public SocketIdsManagement()
        {
            lastSocketUsage = new Dictionary<byte, DateTime>(MAX_OPENED_SOCKETS);
        }

        public byte OpenSocket(string action, bool closeImmediatly)
        {
            byte socketId = 0xFF;
            // An action that already holds a slot gives it up first, so it is reallocated from the
            // lowest free index with a fresh timestamp.
            for (byte index = 0; index < MAX_OPENED_SOCKETS; index++)
            {
                if (openedSockets[index] == action)
                {
                    socketId = index;
                    break;
                }
            }

            if (socketId != 0xFF)
            {
                if (lastSocketUsage.ContainsKey(socketId))
                {
                    DateTime lastUseDate = lastSocketUsage[socketId];
                    TimeSpan spend = DateTime.Now.Subtract(lastUseDate);

                    if (spend.TotalMilliseconds > SOCKET_INACTIVE_TIMEOUT)
                    {
                        lastSocketUsage.Remove(socketId);
                    }
                    else
                    {
                        lastSocketUsage.Remove(socketId);
                    }
                }
                openedSockets[socketId] = null;
                socketId = 0xFF;
            }

            // With closeImmediatly true nothing is reserved, so the lowest free index is returned
            // and stays free for the next caller.
            for (byte index = 0; index < MAX_OPENED_SOCKETS; index++)
            {
                if (openedSockets[index] == null)
                {
                    socketId = index;
                    AddSocketId(socketId, action, closeImmediatly);
                    break;
                }
            }

            if (socketId == 0xFF)
            {
                socketId = CleanTimeOut();
                if (socketId != 0xFF)
                {
                    AddSocketId(socketId, action, closeImmediatly);
                }
            }

            // Examples: slot 1 kept open gives 0x41, and slot 1 closed at once gives 0x01. When no
            // slot could be found, the masks leave 0xFF unchanged.
            return AddMask(socketId, true, closeImmediatly);
        }

        private void AddSocketId(byte socketId, string action, bool closeImmediatly)
        {
            if (!closeImmediatly)
            {
                lastSocketUsage.Add(socketId, DateTime.Now);
                openedSockets[socketId] = action;
            }
        }

        private byte AddMask(byte socketId, bool open, bool close)
        {
            byte retVal = socketId;
            if (!open)
            {
                retVal |= 0x80;
            }

            if (!close)
            {
                retVal |= 0x40;
            }
            return retVal;
        }

        /// <summary>
        /// The first occupied slot idle for more than the timeout is freed and returned.
        /// </summary>
        private byte CleanTimeOut()
        {
            DateTime lastSocketDate;
            byte socketId = 0xFF;
            for (byte index = 0; index < MAX_OPENED_SOCKETS; index++)
            {
                if (openedSockets[index] != null)
                {
                    // Every occupied slot has a timestamp, since AddSocketId writes both, so this
                    // lookup finds its key.
                    lastSocketDate = lastSocketUsage[index];
                    TimeSpan spend = DateTime.Now.Subtract(lastSocketDate);
                    if (spend.TotalMilliseconds > SOCKET_INACTIVE_TIMEOUT)
                    {
                        openedSockets[index] = null;
                        lastSocketUsage.Remove(index);
                        socketId = index;
                        break;
                    }
                }
            }

            return socketId;
        }

        public byte GetOpenedSocket(string actionId)
        {
            byte socketId = 0xFF;
            for (byte index = 0; index < MAX_OPENED_SOCKETS; index++)
            {
                if (openedSockets[index] == actionId)
                {
                    socketId = index;
                    break;
                }
            }

            // Slot 2 gives 0xC2; an action holding no slot gives 0xFF.
            return AddMask(socketId, false, false);
        }

        public byte GetCloseSocket(string actionId)
        {
            byte socketId = 0xFF;
            for (byte index = 0; index < MAX_OPENED_SOCKETS; index++)
            {
                if (openedSockets[index] == actionId)
                {
                    socketId = index;
                    openedSockets[index] = null;
                    break;
                }
            }
            lastSocketUsage.Remove(socketId);
            // Frees the action's slot and returns it with only 0x80 set: slot 2 gives 0x82. When
            // no slot matches, the removal finds no 0xFF key and 0xFF is returned.
            return AddMask(socketId, false, true);
        }

        /// <summary>
        /// Drops every reservation and timestamp at once.
        /// </summary>
        public void ClearAll()
        {
            lastSocketUsage.Clear();
            for (int i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                openedSockets[i] = null;
            }
        }
    }
}
