/*
 * Shows an image file and reports the user's choice as the activity result. Neither button changes
 * or removes the file, so the caller acts on Ok or Canceled.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace CropImage
{
	/// <summary>
	/// Shows the photo at the extra "image-path"; Save keeps it (Result.Ok), Discard drops it (Result.Canceled).
	/// </summary>
	[Activity(Label = "Crop image")]
	public class CropImage : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Eclipse.Logbook.Resource.Layout.cropimage);

			var path = Intent.GetStringExtra("image-path");
			// A missing extra or file leaves the layout's image view as it is instead of failing.
			if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
			{
				FindViewById<ImageView>(Eclipse.Logbook.Resource.Id.image).SetImageBitmap(BitmapFactory.DecodeFile(path));
			}

			FindViewById<Button>(Eclipse.Logbook.Resource.Id.save).Click += (sender, args) =>
			{
				SetResult(Result.Ok);
				Finish();
			};
			FindViewById<Button>(Eclipse.Logbook.Resource.Id.discard).Click += (sender, args) =>
			{
				SetResult(Result.Canceled);
				Finish();
			};
		}
	}
}
