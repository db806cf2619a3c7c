/*
 * Holds the image, header, body and upload-date views of one message-center row, looked up once
 * when the holder is built. A click on the row passes the holder's Position, read at the moment of
 * the click, to the listener given to the constructor.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;

namespace Cylario.Activities
{
    public class MessageCenterCollectionViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Caption { get; private set; }
        public TextView UploadDate { get; private set; }
        public TextView Header { get; private set; }

        public MessageCenterCollectionViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.itemImage);
            Caption = itemView.FindViewById<TextView>(Resource.Id.text_view_body);
            Header = itemView.FindViewById<TextView>(Resource.Id.text_view_header);
            UploadDate = itemView.FindViewById<TextView>(Resource.Id.text_view_upload_date);
            itemView.Click += (sender, e) => listener(Position);
        }
    }
}
