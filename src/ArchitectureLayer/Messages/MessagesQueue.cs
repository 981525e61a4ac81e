/*
 * Keeps a first-in, first-out queue of messages together with a manual-reset event that stays
 * signaled while the queue is not empty, so a waiting thread wakes when work arrives. The class
 * takes no lock of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ArchitectureLayer.Messages
{
    internal class MessagesQueue
    {
        private readonly Queue<Message> waitingMessages;
        public readonly ManualResetEvent messageToProcess;

        public MessagesQueue()
        {
            waitingMessages = new Queue<Message>();
            messageToProcess = new ManualResetEvent(false);
        }

        public void Enqueue(Message message)
        {
            waitingMessages.Enqueue(message);
            // The event is set only when the count goes from zero to one; later enqueues find it
            // already set.
            if (waitingMessages.Count == 1)
            {
                messageToProcess.Set();
            }
        }

        public Message Dequeue()
        {
            Message returnValue = waitingMessages.Dequeue();
            // Resetting on empty makes the next WaitAny block again.
            if (waitingMessages.Count == 0)
            {
                messageToProcess.Reset();
            }
            return returnValue;
        }

        public bool IsInQueue(Message message)
        {
            return waitingMessages.Contains(message);
        }

        public void Reset()
        {
            messageToProcess.Reset();
            waitingMessages.Clear();
        }
    }
}
