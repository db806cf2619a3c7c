#pragma warning disable 1591
// Resource ids of the app: Resources/{layout,values,raw,drawable,menu}.

public partial class Resource
{
    public partial class Array
    {
        public const int swiperefresh_colors = 0x7f010000;
    }

    public partial class Color
    {
        public const int color_green_bright = 0x7f020000;
        public const int color_green_ready_state = 0x7f020001;
    }

    public partial class Drawable
    {
        public const int baseline_notification_important_24 = 0x7f030000;
        public const int baseline_report_problem_24 = 0x7f030001;
        public const int baseline_sms_24 = 0x7f030002;
    }

    public partial class Id
    {
        public const int action_about = 0x7f040000;
        public const int action_message_center = 0x7f040001;
        public const int appCompatEditText1 = 0x7f040002;
        public const int btnOk = 0x7f040003;
        public const int idRecycerView = 0x7f040004;
        public const int imagebtn = 0x7f040005;
        public const int itemImage = 0x7f040006;
        public const int licences_webview = 0x7f040007;
        public const int logo = 0x7f040008;
        public const int main_fragment_container = 0x7f040009;
        public const int main_toolbar = 0x7f04000a;
        public const int mainmenu_item_icon = 0x7f04000b;
        public const int mainmenu_item_title = 0x7f04000c;
        public const int mainmenu_swipe_refresher = 0x7f04000d;
        public const int message_center_toolbar = 0x7f04000e;
        public const int motoscan_mainmenu_recyclerview = 0x7f04000f;
        public const int progressbar_indeterminate = 0x7f040010;
        public const int recyclerView = 0x7f040011;
        public const int registration_toolbar = 0x7f040012;
        public const int settings = 0x7f040013;
        public const int showImageCancelBtn = 0x7f040014;
        public const int ShowImageView = 0x7f040015;
        public const int snackbar_text = 0x7f040016;
        public const int supporttoolbar = 0x7f040017;
        public const int text_view_body = 0x7f040018;
        public const int text_view_header = 0x7f040019;
        public const int text_view_upload_date = 0x7f04001a;
        public const int textInputLayout1 = 0x7f04001b;
        public const int textView1 = 0x7f04001c;
        public const int textView3 = 0x7f04001d;
        public const int textView4 = 0x7f04001e;
        public const int textViewLicenses = 0x7f04001f;
        public const int textViewLink = 0x7f040020;
        public const int textViewLink1 = 0x7f040021;
        public const int textViewUserDefinedEulaLink = 0x7f040022;
        public const int toolbar_standard_title = 0x7f040023;
        public const int toolbar_title = 0x7f040024;
        public const int txtTitle = 0x7f040025;
        public const int viewtoolbar = 0x7f040026;
        public const int registration_field_container = 0x7f040027;
        public const int registration_field_title = 0x7f040028;
        public const int registration_field_value = 0x7f040029;
        public const int registration_gallery = 0x7f04002a;
        public const int registration_next = 0x7f04002b;
        public const int registration_photo_count = 0x7f04002c;
        public const int registration_previous = 0x7f04002d;
        public const int registration_save = 0x7f04002e;
        public const int registration_take_photo = 0x7f04002f;
    }

    public partial class Layout
    {
        public const int activity_about = 0x7f050000;
        public const int activity_image_gallery = 0x7f050001;
        public const int activity_main = 0x7f050002;
        public const int activity_message_center = 0x7f050003;
        public const int activity_pre_identifier = 0x7f050004;
        public const int activity_registration = 0x7f050005;
        public const int activity_show_image = 0x7f050006;
        public const int dialog_licences = 0x7f050007;
        public const int item_photo = 0x7f050008;
        public const int message_center_item_layout = 0x7f050009;
        public const int motoscan_mainmenu = 0x7f05000a;
        public const int motoscan_mainmenu_item = 0x7f05000b;
        public const int item_registration_field = 0x7f05000c;
    }

    public partial class Menu
    {
        public const int main_menu = 0x7f060000;
    }

    public partial class Raw
    {
        public const int eula = 0x7f070000;
        public const int licences = 0x7f070001;
    }

    public partial class String
    {
        public const int about_eula = 0x7f080000;
        public const int about_licenses = 0x7f080001;
        public const int about_privacy = 0x7f080002;
        public const int about_website = 0x7f080003;
        public const int button_close = 0x7f080004;
        public const int button_delete = 0x7f080005;
        public const int button_text_ok = 0x7f080006;
        public const int eula_accept = 0x7f080007;
        public const int eula_reject = 0x7f080008;
        public const int identification_hint = 0x7f080009;
        public const int license_agreement_title = 0x7f08000a;
        public const int menu_about = 0x7f08000b;
        public const int motoscan_updatedialog_message_forceupdate = 0x7f08000c;
        public const int motoscan_updatedialog_title = 0x7f08000d;
        public const int strAppName = 0x7f08000e;
        public const int title_messageCenter = 0x7f08000f;
        public const int registration_gallery = 0x7f080010;
        public const int registration_next = 0x7f080011;
        public const int registration_no_matching_rule = 0x7f080012;
        public const int registration_photo_limit = 0x7f080013;
        public const int registration_previous = 0x7f080014;
        public const int registration_save = 0x7f080015;
        public const int registration_take_photo = 0x7f080016;
    }
}
