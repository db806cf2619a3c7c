using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using TalsaVio.Settings.Menu;

namespace Motoscan.Activities;

/// <summary>
/// Registration screen of one menu; started for result by the main menu with the menu's guid.
/// </summary>
[Activity(Label = "RegistrationActivity", Exported = false)]
public class RegistrationActivity : AppCompatActivity
{
    public static string MenuGuid = "RegistrationActivity.MENUGUID";

    private IMenuSetting _menuSetting;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.activity_registration);

        var menuGuid = Intent.GetStringExtra(MenuGuid) ?? "";
        _menuSetting = MotoscanApplication.MotoscanInstance.SettingManager.MenuSettings.Find(m => m.MenuGuid == menuGuid);

        var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.registration_toolbar);
        toolbar.Title = _menuSetting?.MenuTitle ?? "";
        SetSupportActionBar(toolbar);
        SupportActionBar.SetDisplayHomeAsUpEnabled(true);
    }

    public override void OnUserInteraction()
    {
        MotoscanApplication.MotoscanInstance.ResetLogoutTimer();
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        if (item.ItemId == Android.Resource.Id.Home)
        {
            OnBackPressed();
            return true;
        }
        return base.OnOptionsItemSelected(item);
    }

    public override void OnBackPressed()
    {
        SetResult(Result.Canceled);
        Finish();
    }
}
