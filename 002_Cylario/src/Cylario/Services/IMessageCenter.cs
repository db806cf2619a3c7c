/*
 * Declares the message store's operations: add a message with a level, read a badge count, list
 * the messages, mark all read.
 */
using System.Collections.Generic;
using Cylario.Repositories;

namespace Cylario.Services
{
    public interface IMessageCenter
    {
        void AddMessage(string title, string text, MessageLevel level);
        int BadgeCount { get; }
        List<MessageCenterMessageDto> GetMessages();
        void AllMessagesRead();
    }
}
