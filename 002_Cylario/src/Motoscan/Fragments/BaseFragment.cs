using Android.Widget;
using AndroidX.Fragment.App;
using Motoscan.Enums;

namespace Motoscan.Fragments
{
    internal class BaseFragment : Fragment
    {
        virtual public bool OnBackPressed()
        {
            return true;
        }
    }
}
