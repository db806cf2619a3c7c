/*
 * Lists the message-center messages in a RecyclerView and keeps the rows current while the screen
 * is visible. OnCreate builds the toolbar, loads the messages through a MessageCenter over the
 * application's repository, and hands that list to a MessageCenterAdapter. A broadcast receiver is
 * registered in OnResume and removed in OnPause. Its MessageChanged event is moved onto the UI
 * thread, where UpdateMessages refreshes single rows by id or reloads the whole list when an id is
 * unknown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Snackbar;
using Cylario.BroadcastReceivers;
using Cylario.Repositories;
using Cylario.Services;

namespace Cylario.Activities
{
    [Activity(Label = "ActivityMessageCenter", Exported = false)]
    class ActivityMessageCenter : AndroidX.AppCompat.App.AppCompatActivity
    {
        private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;
        private AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager _layoutManager;
        private MessageCenterAdapter _adapter;

        private AndroidX.AppCompat.Widget.Toolbar _supporttoolbar;

        /// <summary>
        /// Filled from GetMessages in OnCreate and refilled in place by UpdateMessages;
        /// FindPosition indexes into it, so its order has to match the adapter's rows.
        /// </summary>
        private List<MessageCenterMessageDto> _messageCenterDtos = new List<MessageCenterMessageDto>();

        private string _menuguid = "";
        private string _title = "";

        private MessageCenterBroadcastReceiver _messageCenterBroadcastReceivere;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_message_center); 

            // Created and subscribed once per activity instance, but registered with the system
            // only between OnResume and OnPause.
            _messageCenterBroadcastReceivere = new MessageCenterBroadcastReceiver();
            _messageCenterBroadcastReceivere.MessageChanged += OnMessageUpdated;

            // The toolbar sits inside the included message_center_toolbar view, so it is looked up
            // from that view; the title is written both to Title and to the toolbar's own
            // TextView.
            _supporttoolbar = FindViewById(Resource.Id.message_center_toolbar).FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.supporttoolbar);
            _supporttoolbar.Title = GetString(Resource.String.title_messageCenter);
            _supporttoolbar.FindViewById<TextView>(Resource.Id.toolbar_standard_title).Text = GetString(Resource.String.title_messageCenter);
            SetSupportActionBar(_supporttoolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Hides the settings text and the logo so neither shows on this screen.
            FindViewById<TextView>(Resource.Id.settings).Visibility = ViewStates.Gone;
            FindViewById<ImageView>(Resource.Id.logo).Visibility = ViewStates.Gone;

            _recyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.idRecycerView);
            _layoutManager = new LinearLayoutManager(this);
            _recyclerView.SetLayoutManager(_layoutManager);

            // AllMessagesRead runs before GetMessages, so the list loaded below reflects whatever
            // that call changes in the repository.
            var message_center = new MessageCenter(this, Motoscan.MotoscanApplication.MotoscanInstance.MessageCenterRepository);
            message_center.AllMessagesRead();

            _messageCenterDtos = message_center.GetMessages();

            // The adapter gets the same list object that UpdateMessages later clears and refills,
            // and OnItemClick is attached to its ItemClick event.
            _adapter = new MessageCenterAdapter(_messageCenterDtos);
            _adapter.ItemClick += OnItemClick;
              
            _recyclerView.SetAdapter(_adapter);
        }

        /// <summary>
        /// Any touch or key on this screen restarts the application-wide logout timer.
        /// </summary>
        public override void OnUserInteraction() { Motoscan.MotoscanApplication.MotoscanInstance.ResetLogoutTimer(); }

        private void ListenForMessageUpdates()
        {
            // Registered only while the activity is resumed, so broadcasts sent while it is paused
            // do not reach this receiver.
            RegisterReceiver(_messageCenterBroadcastReceivere, new IntentFilter(MessageCenterBroadcastReceiver.IntentAction));
        }
        private void StopListenForMessageUpdates()
        {
            UnregisterReceiver(_messageCenterBroadcastReceivere);
        }

        private void OnMessageUpdated(object sender, MessageCenterMessagesChangedEventArgs e)
        {
            // The list and adapter are changed only on the UI thread, so the handler posts
            // UpdateMessages there with the changed ids.
            RunOnUiThread(() => UpdateMessages(e.Ids));
        }

        /// <summary> Handles the back (home) menu item. </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the up arrow enabled in OnCreate; routing it to OnBackPressed makes up
                // and back behave the same.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Linear scan returning the list index of the first message whose Id matches, or null when
        /// none does; for ids [7, 4, 2] and id 4 the result is 1.
        /// </summary>
        private int? FindPosition(int id)
        {
            var index = 0;
            foreach (var item in _messageCenterDtos)
            {
                if (item.Id == id)
                    return index;

                ++index;
            }

            return null;
        }

        /// <summary>
        /// Ids already in the list only get a row refresh, while an unknown id triggers a full
        /// reload; for ids [4, 9] with 9 new, row 4 is refreshed and then everything is reloaded
        /// once, and later ids are looked up in the reloaded list.
        /// </summary>
        private void UpdateMessages(List<int> ids)
        {
            foreach (var id in ids)
            {
                var position = FindPosition(id);
                if (position != null)
                   _adapter.ItemUpdated(position.Value);
                else
                {
                    // a message added while the screen is open: the list is read again, newest first
                    _messageCenterDtos.Clear();
                    // Cleared and refilled in place rather than replaced, so the object passed to
                    // the adapter in OnCreate stays this field's value.
                    _messageCenterDtos.AddRange(new MessageCenter(this, Motoscan.MotoscanApplication.MotoscanInstance.MessageCenterRepository).GetMessages());
                    _adapter.NotifyDataSetChanged();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Listening starts on every resume, after the initial load in OnCreate.
            ListenForMessageUpdates();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Matches the registration in OnResume, so each registration is undone before the
            // activity leaves the foreground.
            StopListenForMessageUpdates();
        }

        

        /// <summary> Called when an item has been selected. </summary>
        private void OnItemClick(object sender, int position)
        {
        }

        /// <summary> Show a coloured notification Snackbar. </summary>
        /// <param name="textResource"> Snackbar text R.String resource reference. </param>
        private void ShowSnackBar(int textResource)
        {
            // Anchors the Snackbar on the activity's content root.
            var root = FindViewById(Android.Resource.Id.Content);
            var snack = Snackbar.Make(root, GetString(textResource), Snackbar.LengthLong);
            // The OK action has an empty handler; tapping it only dismisses the Snackbar.
            snack.SetAction(GetString(Resource.String.button_text_ok), _ => { });
            var view = snack.View;

            // The bright green goes both behind the text and on the whole bar, so they share one
            // colour; the ready-state green colours the text and the OK action.
            var borderColor = ContextCompat.GetColor(this,Resource.Color.color_green_bright);
            var txtColor = ContextCompat.GetColor(this,Resource.Color.color_green_ready_state);

            // Set text and background color
            var textView = (TextView)view.FindViewById(Resource.Id.snackbar_text);
            textView.SetTextColor(new Color(txtColor));
            textView.SetBackgroundColor(new Color(borderColor));

            // Set action button (OK) text color
            snack.SetActionTextColor(new Color(txtColor));

            // Set background color
            view.SetBackgroundColor(new Color(borderColor));

            snack.Show();
        }
    }
}
