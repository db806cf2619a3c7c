/*
 * Records user-facing log messages and tells listeners about them. AddMessage tidies the title and
 * text, trims the stored log, stores the message and broadcasts its new id. GetMessages and
 * BadgeCount read back through the same repository. AllMessagesRead clears the badge and
 * broadcasts an empty id list.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Cylario.BroadcastReceivers;
using Cylario.Repositories;

namespace Cylario.Services
{
    class MessageCenter : IMessageCenter
    {
        private const int MessagesToShowCount = 100;
        private const int MessagesToPersist = 1000;

        private readonly Context _context;
        private readonly MessageCenterRepository _repository;

        public MessageCenter(Context context, MessageCenterRepository repository)
        {
            this._context = context;
            this._repository = repository;
        }

        public void AddMessage (string title, string text, MessageLevel level) {
              
            var eventTitle = title;
            if (eventTitle.Length == 1)
            {
                eventTitle = eventTitle.ToUpper();
            }

            var eventText = text;
            // A period is added only when it is missing, so "Saved" becomes "Saved." and "Saved."
            // stays the same.
            if (!eventText.EndsWith("."))
            {
                eventText += ".";
            }

            // The length check keeps Remove(1) from failing on an empty title, which is stored as
            // it is; "sync done" becomes "Sync done".
            if (eventTitle.Length > 0)
                eventTitle = eventTitle.Remove(1).ToUpper() + eventTitle.Substring(1);

            _repository.CleanupLogMessages(MessagesToPersist);
            var messageId= _repository.AddMessage(new MessageCenterMessageDto(eventTitle, eventText, level,false));
            MessageCenterBroadcastReceiver.SendMessageAdded(_context, new List<int>() { messageId });
            
        }

        public int BadgeCount => _repository.GetBadgeCount();

        public List<MessageCenterMessageDto> GetMessages()
        {
            return _repository.GetMessages(MessagesToShowCount);
        }

        public void AllMessagesRead()
        {
            _repository.ClearBadgeCount();
            MessageCenterBroadcastReceiver.SendMessageAdded(_context, new List<int>());
        }
    }
}
