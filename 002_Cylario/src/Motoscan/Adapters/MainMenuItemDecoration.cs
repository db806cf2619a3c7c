/*
 * Gives each main menu item the same pixel margin on all four sides.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Motoscan.Adapters
{
    /// <summary>
    /// Space of 4dp around each item of the main menu.
    /// </summary>
    internal class MainMenuItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int _space;

        public MainMenuItemDecoration(Activity activity)
        {
            // The margin is 4 dp converted to pixels and truncated: a density of 2.625 gives 10.5,
            // stored as 10. Neighbouring items each add their own margin, so the gap between two
            // items is twice this value.
            _space = (int)(4 * activity.Resources.DisplayMetrics.Density);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Set(_space, _space, _space, _space);
        }
    }
}
