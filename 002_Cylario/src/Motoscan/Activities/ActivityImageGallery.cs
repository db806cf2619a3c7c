/*
 * Shows the photos of one registration in a two-column grid and returns the remaining list when
 * the user goes back. The intent supplies a directory and a comma-separated list of file names,
 * which become full paths in one list shared by the activity, the adapter and every view holder.
 * Tapping a photo opens GalleryEditActivity for a result; when it reports a deleted path, the file
 * and the list entry are removed, and an emptied list closes the screen at once.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Cylario.Activities;

namespace Motoscan.Activities;

[Activity(Label = "ActivityImageGallery", Exported = false)]
public class ActivityImageGallery : AppCompatActivity
{
    public static int ActivityImageGalleryActivityCode = 1000;
    RecyclerView _recyclerView;
    ImageGalleryAdapter _adapter;
    List<RegistrationPhoto> _photos;
    /// <summary>
    /// Not used for display; it is read from the intent and passed back unchanged in the result
    /// from OnBackPressed.
    /// </summary>
    int _previousFocusedIndex = 0;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.activity_image_gallery);

        var images = (Intent.GetStringExtra("image") ?? "");
        var directory = (Intent.GetStringExtra("directory") ?? "");
        var title = (Intent.GetStringExtra("title") ?? "");
        _previousFocusedIndex = (Intent.GetIntExtra("previousIndex", 0));

        TextView txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
        txtTitle.Text = "Photos saved for " + title;

        _photos = new List<RegistrationPhoto>();

        // Empty entries are skipped, so a missing "image" extra gives an empty gallery and
        // "a.jpg,,b.jpg" gives two photos.
        foreach (var item in Enumerable.ToList(images.Split(',')))
        {
            if (!string.IsNullOrEmpty(item))
            {
                _photos.Add(new RegistrationPhoto() { FileUri = Path.Combine(directory, item) });
            }
        }

        // plug in the grid layout manager:
        RecyclerView.LayoutManager layoutManager = new GridLayoutManager(this, 2);

        // Plug the recyclerView:
        _recyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
        _recyclerView.HasFixedSize = true;
        _recyclerView.SetLayoutManager(layoutManager);

        _adapter = new ImageGalleryAdapter(this, _photos);
        _recyclerView.SetAdapter(_adapter);
    }

    public override void OnUserInteraction()
    {
        // Each touch or key on this screen restarts the application's logout timer.
        MotoscanApplication.MotoscanInstance.ResetLogoutTimer();
    }

    public override void OnBackPressed()
    {
        // The directory is taken from the first photo, so all photos are treated as sharing it;
        // with no photos both directory and names stay empty. For /d/a.jpg and /d/b.jpg the result
        // carries images "a.jpg,b.jpg" and dir "/d".
        var directory = "";
        if (_photos.Count > 0)
            directory = Path.GetDirectoryName(_photos[0].FileUri);

        var imagesName = "";

        foreach (var item in _photos)
        {
            if (imagesName == "")
            {
                imagesName = Path.GetFileName(item.FileUri);
            }
            else
            {
                imagesName = imagesName + ',' + Path.GetFileName(item.FileUri);
            }
        }
        var data = new Intent();
        data.PutExtra("images", imagesName);
        data.PutExtra("dir", directory);
        data.PutExtra("previousIndex", _previousFocusedIndex);
        SetResult(Result.Ok, data);
        Finish();
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        // The request code is not checked; any Ok result is read for a "deleted" path, which must
        // equal a stored FileUri exactly to match.
        if (resultCode == Result.Ok)
        {
            string fileDeleted = data.GetStringExtra("deleted");
            var photoToRemove = _photos.Find(x => x.FileUri == fileDeleted);
            if (photoToRemove != null)
            {
                // Taken before the removal because the list may be empty afterwards.
                string directory = "";
                if (_photos.Count > 0)
                    directory = Path.GetDirectoryName(_photos[0].FileUri);

                //Delete file
                if (File.Exists(photoToRemove.FileUri))
                { 
                    File.Delete(photoToRemove.FileUri);
                }
                // _photos and the adapter's PhotosList are the same list object unless PhotosList
                // was reassigned, so the adapter and view holders see the removal after
                // NotifyDataSetChanged.
                _photos.Remove(photoToRemove);
                _adapter.PhotosList.Remove(photoToRemove);
                _adapter.NotifyDataSetChanged();
                // With no photos left, the screen returns empty images and the directory, without
                // previousIndex, and closes.
                if (_photos.Count == 0)
                {
                    //Return data
                    var data1 = new Intent();
                    data1.PutExtra("images", "");
                    data1.PutExtra("dir", directory);
                    SetResult(Result.Ok, data1);
                    Finish();
                }
            }
        }
    }
}

public class RegistrationPhoto
{
    public String FileUri { get; set; }
}

/// <summary>
/// The list starts empty rather than null.
/// </summary>
public class RegistrationPhotos
{
    public RegistrationPhotos()
    {
        this.PhotosList = new List<RegistrationPhoto>();
    }
    public List<RegistrationPhoto> PhotosList { get; set; }
}

/// <summary>
/// Keeps a reference to the caller's list, not a copy; ItemCount and binding follow whatever that
/// list contains.
/// </summary>
public class ImageGalleryAdapter : RecyclerView.Adapter
{
    private readonly Android.Content.Context _context;

    private List<RegistrationPhoto> _photosList;
    public ImageGalleryAdapter(Android.Content.Context context, List<RegistrationPhoto> photosList)
    {
        _context = context;
        _photosList = photosList;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        RegistrationPhoto item = _photosList[position];

        var myHolder = (MyViewHolder)holder;

        var image = myHolder.PhotoImageView;
        // Glide decodes the file off the UI thread and sets it on the holder's image view.
        Bumptech.Glide.Glide.With(_context)
            .Load(new Java.IO.File(item.FileUri))
            .Into(image);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        Android.Content.Context context = parent.Context;
        LayoutInflater inflater = LayoutInflater.From(context);

        View photoView = inflater.Inflate(Resource.Layout.item_photo, parent, false);

        // Each holder gets the same list so its click handler can map its position to a photo.
        return new MyViewHolder(photoView, context, _photosList);
    }

    public override int ItemCount
    {
        get { return _photosList.Count; }
    }

    public List<RegistrationPhoto> PhotosList
    {
        get { return _photosList; }
        set { _photosList = value; }
    }
}

public class MyViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
{
    public Android.Widget.ImageView _photoImageView;
    List<RegistrationPhoto> _photos;
    private readonly Android.Content.Context _context;

    public MyViewHolder(View itemView, Android.Content.Context context, List<RegistrationPhoto> photos) : base(itemView)
    {
        _photoImageView = (Android.Widget.ImageView)itemView.FindViewById(Resource.Id.imagebtn);
        itemView.SetOnClickListener(this);

        _context = context;
        _photos = photos;
    }

    public Android.Widget.ImageView PhotoImageView
    {
        get { return _photoImageView; }
    }

    public void OnClick(Android.Views.View v)
    {
        // LayoutPosition is -1 when the holder has no position, for example while it is being
        // removed, so such clicks are ignored.
        int i = base.LayoutPosition;
        if (i != -1)
        {
            RegistrationPhoto item = _photos[i];
            // The holder's context comes from the RecyclerView and is cast to Activity to start
            // GalleryEditActivity for a result, which the gallery activity receives in
            // OnActivityResult.
            Intent intent = new Intent(_context, typeof(GalleryEditActivity));
            intent.PutExtra(GalleryEditActivity.ExtraRegPhotoUri, item.FileUri);
            ((Android.App.Activity)_context).StartActivityForResult(intent, GalleryEditActivity.GalleryEditActivityCode);
        }
    }
}
