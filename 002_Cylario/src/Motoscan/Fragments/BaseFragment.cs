/*
 * Defines a Fragment base class whose overridable back-press hook returns true by default.
 */
using Android.Widget;
using AndroidX.Fragment.App;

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
