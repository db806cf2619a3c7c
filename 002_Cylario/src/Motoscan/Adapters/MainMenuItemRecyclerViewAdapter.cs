/*
 * Keeps an ordered list of menu settings and tells the RecyclerView about each insert and removal,
 * so only the changed rows update. Binding sets a row's title and loads its icon with Glide from a
 * folder that depends on the account type. Each view holder reports taps to OnClick with its
 * position, and the adapter raises ItemClick with that position; listeners map it back to a menu
 * with GetMenuSetting.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Cylario.Preferences;
using TalsaVio.Settings.Menu;

namespace Motoscan.Adapters
{
    /// <summary>
    /// The menus of the configuration on the main screen: icon and title, a tap raises ItemClick.
    /// </summary>
    internal class MainMenuItemRecyclerViewAdapter : RecyclerView.Adapter
    {
        private readonly List<IMenuSetting> _menuSettings = new List<IMenuSetting>();

        public event EventHandler<int> ItemClick;

        public void Add(IMenuSetting menuSetting)
        {
            _menuSettings.Add(menuSetting);
            NotifyItemInserted(_menuSettings.Count - 1);
        }

        public void Remove(IMenuSetting menuSetting)
        {
            // IndexOf returns -1 for a menu not in the list, and the method then does nothing.
            var position = _menuSettings.IndexOf(menuSetting);
            if (position < 0)
            {
                return;
            }

            _menuSettings.RemoveAt(position);
            NotifyItemRemoved(position);
        }

        public IMenuSetting GetMenuSetting(int position)
        {
            return _menuSettings[position];
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var item = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.motoscan_mainmenu_item, parent, false);
            return new MainMenuItemViewHolder(item, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as MainMenuItemViewHolder;
            var item = _menuSettings[position];

            vh.Title.Text = item.MenuTitle;
            // Rows are recycled. Cancelling any pending Glide load and clearing the image keeps an
            // earlier menu's icon off a row whose menu has none.
            Glide.With(vh.ItemView.Context).Clear(vh.Icon);
            vh.Icon.SetImageResource(0);

            if (item.MenuGraphicSetting is MenuGraphicAndroidSetting graphic && !string.IsNullOrEmpty(graphic.MenuXhdpi))
            {
                var instance = MotoscanApplication.MotoscanInstance;
                // Demo accounts take icons from the demo configuration's icon directory; all other
                // accounts use the regular icon folder.
                var iconFolder = instance.Account.CylarioAccountType == AccountType.Demo
                    ? instance.Folders.ConfigurationDemoIconDirectory
                    : instance.Folders.IconFolder;

                Glide.With(vh.ItemView.Context)
                    .Load(new Java.IO.File(Path.Combine(iconFolder, graphic.MenuXhdpi)))
                    .Into(vh.Icon);
            }
        }

        public override int ItemCount
        {
            get { return _menuSettings.Count; }
        }

        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }

    internal class MainMenuItemViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Icon { get; private set; }
        public TextView Title { get; private set; }

        public MainMenuItemViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            Icon = itemView.FindViewById<ImageView>(Resource.Id.mainmenu_item_icon);
            Title = itemView.FindViewById<TextView>(Resource.Id.mainmenu_item_title);
            // The position is read when the tap happens, so it matches whatever item the recycled
            // holder shows at that moment.
            itemView.Click += (sender, e) => listener(Position);
        }
    }
}
