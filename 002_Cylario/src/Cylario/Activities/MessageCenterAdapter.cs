/*
 * Fills a RecyclerView from a message list held by reference, showing each entry's title, level
 * icon, text and local creation time. After changing that list, callers call ItemUpdated or
 * ItemDeleted with the affected position so the view refreshes. Row clicks pass from the view
 * holder through OnClick to the ItemClick event as a position.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Cylario.Repositories;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Cylario.Activities
{
    class MessageCenterAdapter : RecyclerView.Adapter
    {
        private readonly List<MessageCenterMessageDto> _messageCenterMessageDtos;

        public event EventHandler<int> ItemClick;

        public MessageCenterAdapter(List<MessageCenterMessageDto> messageCenterMessageDtos)
        {
            _messageCenterMessageDtos = messageCenterMessageDtos;
            NotifyDataSetChanged();
        }


        public void ItemUpdated(int position)
        {
            // Sets the flag in the shared list before notifying, so the rebind reads the new
            // value.
            _messageCenterMessageDtos[position].Accepted = true; 
            NotifyItemChanged(position);    
        }

        public void ItemDeleted(int position)
        {
            // Leaves the list untouched, so the caller must already have removed the entry or the
            // count and the notification disagree.
            NotifyItemRemoved(position);
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var item = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.message_center_item_layout, parent, false);

            return new MessageCenterCollectionViewHolder(item, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as MessageCenterCollectionViewHolder;
            var item = _messageCenterMessageDtos[position];

            vh.Header.Text = item.Title;

            vh.Image.SetImageResource(0);

            // Error and Warning get their own icons, and any other level gets the message icon.
            if (item.Level == MessageLevel.Error)
            {
                vh.Image.SetImageResource(Resource.Drawable.baseline_report_problem_24);
            }
            else if (item.Level == MessageLevel.Warning)
            {
                vh.Image.SetImageResource(Resource.Drawable.baseline_notification_important_24);
            }
            else
            {
                vh.Image.SetImageResource(Resource.Drawable.baseline_sms_24);
            }

            vh.Caption.Text = item.Text;
            string defaultString = "{0} {1}"; 
            // Converts UTC to device local time and joins the short date and short time with one
            // space.
            var dateTime = string.Format(defaultString, item.CreationDateTimeUtc.ToLocalTime().ToShortDateString(), item.CreationDateTimeUtc.ToLocalTime().ToShortTimeString());
            vh.UploadDate.Text = dateTime;
        }

        public override int ItemCount
        {
            get
            {
                try
                {
                    return _messageCenterMessageDtos.Count;
                }
                catch (Exception)
                {
                    // Gives zero when reading the count throws, as with a null list from the
                    // constructor.
                    return 0;
                }
            }
        }

        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }
}
