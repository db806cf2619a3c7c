/*
 * Shows one image file, whose path arrives in the ExtraRegPhotoUri extra, and returns a result to
 * the activity that started it. The delete button returns Result.Ok with the same path under
 * "deleted", while back returns Result.Canceled with an empty Intent; the file itself is never
 * touched here.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using System;
using AndroidX.Core.Content;
using Java.IO;
using File = Java.IO.File;

namespace Cylario.Activities
{
    [Activity(Label = "GalleryEditActivity", Exported = false)]
    public class GalleryEditActivity : AppCompatActivity
    {
        private ImageView _imageView;

        public static string ExtraRegPhotoUri = "GalleryEditActivity.FILEURI";
        public static int GalleryEditActivityCode = 1000;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_show_image);

            _imageView = (ImageView)FindViewById(Resource.Id.ShowImageView);

            // A missing extra gives an empty string rather than null, so the path stays non-null
            // for Glide and for the result Intent.
            string imagesUri = Intent.GetStringExtra(ExtraRegPhotoUri) ?? "";

            Glide
                    .With(this)
                    .Load(new File(imagesUri))
                    .Into(_imageView);

            var deleteBtn = FindViewById<Button>(Resource.Id.showImageCancelBtn);
            deleteBtn.Click += (object sender, EventArgs args) =>
            {
                var data = new Intent();
                data.PutExtra("deleted", imagesUri);
                SetResult(Result.Ok, data);
                Finish();
            };
        }

        /// <summary>
        /// Any interaction restarts the application-wide logout timer, as on the message-center
        /// screen.
        /// </summary>
        public override void OnUserInteraction() { Motoscan.MotoscanApplication.MotoscanInstance.ResetLogoutTimer(); }
        public override void OnBackPressed()
        {
            var data = new Intent();
            SetResult(Result.Canceled, data);
            Finish();
        }

    }
}
