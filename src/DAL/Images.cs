/*
 * Keeps images in one folder per FileManagment_Parts value under the app data folder, downloads
 * them in the background and decodes them at requested sizes. A single static task lets only one
 * download batch run at a time; each file goes through RetryOnFault with at most two downloads in
 * flight. GetImage reads a resized copy from a size-bucket subfolder chosen by GetBin. On a miss
 * it scales the full image, writes the copy there and returns it. IsInsideFolder stops a file name
 * from resolving outside its folder.
 */
using Android.Graphics;
using IXRIVAN.galtemex.FileManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Path = System.IO.Path;

namespace IXRIVAN.DAL
{
	static class Images
	{
		/// <summary>
		/// Number of downloads that run at the same time in _LoadImagesAsync.
		/// </summary>
		private const int WithinTypeConcurrencyLevel = 2;
		/// <summary>
		/// The current or most recent download batch, shared by LoadImagesAsync and LoadImages.
		/// </summary>
		private static Task _tLoadImages = null;

		public static string ImagePath(FileManagment_Parts type)
		{
			return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), type.ToString());
		}
		public static string ImagePath(FileManagment_Parts type, string filename)
		{
			return Path.Combine(ImagePath(type), filename);
		}
		public static bool UpdatingImages
		{
			get
			{
				if (_tLoadImages == null)
					return false;
				if (!_tLoadImages.IsCompleted)
					return true;
				return false;
			}
		}


		#region LoadImages
		/// <summary>
		/// A new batch starts only when none is running. Otherwise the given list is ignored and
		/// the caller awaits the batch already running.
		/// </summary>
		public static async Task LoadImagesAsync(List<WebFileInfo> downloadList)
		{
			if (_tLoadImages == null || !UpdatingImages)
				_tLoadImages = _LoadImagesAsync(downloadList);
			await _tLoadImages;
		}
		/// <summary>
		/// Fire-and-forget form of LoadImagesAsync; the caller gets no task to await.
		/// </summary>
		public static async void LoadImages(List<WebFileInfo> downloadList)
		{
			if (_tLoadImages == null || !UpdatingImages)
				_tLoadImages = _LoadImagesAsync(downloadList);
			await _tLoadImages;
		}
		private static async Task _LoadImagesAsync(List<WebFileInfo> downloadList)
		{
			foreach (FileManagment_Parts part in System.Enum.GetValues(typeof(FileManagment_Parts)))
				if (!Directory.Exists(ImagePath(part)))
					Directory.CreateDirectory(ImagePath(part));

			try
			{

				var imageTaskList = new List<Task>();
				var nextIndex = 0;

				// Starts the first two downloads. After that, each finished task is removed and
				// replaced by the next list item, so at most two run until the list is used up.
				// With 5 items, items 0 and 1 start first, and item 2 starts when either of them
				// ends.
				while (nextIndex < WithinTypeConcurrencyLevel && nextIndex < downloadList.Count)
				{
					var item = downloadList[nextIndex];
					imageTaskList.Add(Images.RetryOnFault(() =>
						Images.Download(item.FullPath, item.FileName, item.Part), 5));

					nextIndex += 1;
				}

				while (imageTaskList.Count > 0)
				{
					try
					{
						// RetryOnFault does not rethrow, so the task returned here has normally
						// completed; the empty catch keeps the loop going in any case.
						Task res = await Task.WhenAny(imageTaskList);
						imageTaskList.Remove(res);
					}
					catch { }

					if (nextIndex < downloadList.Count)
					{
						var item = downloadList[nextIndex];
						imageTaskList.Add(Images.RetryOnFault(() =>
							Images.Download(item.FullPath, item.FileName, item.Part), 5));
						nextIndex += 1;
					}
				}
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex);
				Firebase.Crash.FirebaseCrash.Report(ex);
			}
		}
		#endregion

		#region Image
		/// <summary>
		/// تصویر منابع برنامه با اندازه خواسته شده
		/// </summary>
		public static Bitmap GetImage(int resId, int width, int height, Android.Content.Context cntx)
		{
			// The first decode only reads the dimensions into opt. The second decode uses the
			// sample size worked out from them.
			var opt = new BitmapFactory.Options { InJustDecodeBounds = true };
			BitmapFactory.DecodeResource(cntx.Resources, resId, opt);
			opt.InSampleSize = CalculateInSampleSize(opt, width, height);
			opt.InJustDecodeBounds = false;
			return BitmapFactory.DecodeResource(cntx.Resources, resId, opt);
		}
		public static async Task<Bitmap> GetImage(string fileName, int width, int height, Android.Content.Context cntx, FileManagment_Parts type)
		{
			return await Task.Run(() => _GetImage(fileName, width, height, cntx, type));
		}
		private static async Task<Bitmap> _GetImage(string fileName, int width, int height, Android.Content.Context cntx, FileManagment_Parts type)
		{
			// Records the last step reached so the log entry shows where a failure happened.
			int line = 0;
			string fullPath = "";
			try
			{
				line = 1;
				// For example, 250x400 gives bin 600, so the resized copy lives in subfolder
				// "600". A zero dimension or any dimension of 900 or more gives no bin.
				var bin = GetBin(width, height) > 0 ? GetBin(width, height).ToString() : "";
				line = 2;
				fullPath = ImagePath(type);
				line = 3;
				if (width > 0 && height > 0)
					fullPath = Path.Combine(ImagePath(type), bin);

				line = 4;
				if (!Directory.Exists(fullPath))
					Directory.CreateDirectory(fullPath);
				line = 5;
				var folder = fullPath;
				fullPath = Path.Combine(fullPath, fileName);
				if (!IsInsideFolder(folder, fullPath))
					return null;
				line = 6;
				// A cached copy exists. It is decoded with sampling when a size was given,
				// otherwise at full size.
				if (File.Exists(fullPath))
				{
					line = 7;
					var opt = new BitmapFactory.Options
					{
						InJustDecodeBounds = true
					};
					line = 12;
					await BitmapFactory.DecodeFileAsync(fullPath, opt);
					line = 13;
					if (width > 0 && height > 0)
					{
						opt.InSampleSize = CalculateInSampleSize(opt, width, height);
						Console.WriteLine("Image Found. Returning a resized image");
					}
					else
						Console.WriteLine("Image Found.");

					line = 14;
					opt.InJustDecodeBounds = false;
					var t1 = await BitmapFactory.DecodeFileAsync(fullPath, opt);
					line = 8;
					return t1;
				}
				else
				{
					// On a miss, the original is loaded from the base folder, downsampled and then
					// scaled exactly to width by height.
					line = 9;
					var fullPath1 = Path.Combine(ImagePath(type), fileName);
					line = 10;
					if (File.Exists(fullPath1))
					{
						line = 11;
						var opt = new BitmapFactory.Options
						{
							InJustDecodeBounds = true
						};
						line = 12;
						await BitmapFactory.DecodeFileAsync(fullPath1, opt);
						line = 13;
						opt.InSampleSize = CalculateInSampleSize(opt, width, height);
						line = 14;
						opt.InJustDecodeBounds = false;
						line = 15;
						var image = await BitmapFactory.DecodeFileAsync(fullPath1, opt);
						line = 16;
						var res = height > 0 && width > 0 ? Bitmap.CreateScaledBitmap(image, width, height, false) : image;
						// The unscaled bitmap is recycled only when scaling produced a new bitmap,
						// because otherwise res and image are the same object.
						if (res != image && !image.IsRecycled)
							image.Recycle();
						line = 17;
						using (MemoryStream stream = new MemoryStream())
						{
							line = 18;
							// The extension is the lower-cased text after the last dot. Only "png"
							// keeps PNG; every other extension, or none, is written as JPEG at
							// quality 80.
							var exe = fileName.ToLower().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
							string exename = exe == null || exe.Length == 0 ? "" : exe[exe.Length - 1];
							if (exename == "png")
							{
								await res.CompressAsync(Bitmap.CompressFormat.Png, 80, stream);
							}
							else
							{
								await res.CompressAsync(Bitmap.CompressFormat.Jpeg, 80, stream);
							}
							line = 19;
							var img = stream.ToArray();
							line = 20;
							// Writes the resized copy to the size-bucket path, so the next call in
							// the same bucket takes the cached branch.
							var fs = System.IO.File.Open(fullPath, FileMode.Create, FileAccess.Write);
							await fs.WriteAsync(img, 0, (int)stream.Length);
							fs.Close();
							fs.Dispose();
							Console.WriteLine("Image not found. Resized image to " + res.Width + "*" + res.Height);
						}
						line = 21;
						return res;
					}
				}

				return null;
			}
			catch (System.Exception ex)
			{
				Loger.StartLog(ex, line + "/*/FileName:" + fileName + "/*/FullPath:" + fullPath + "/*/w:" + width + "/H:" + height + "/GetImage(string FileName, int Width, int Height, Context cntx)");
				Firebase.Crash.FirebaseCrash.Report(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns 1 or a power of two: doubling continues while both halved dimensions, divided by
		/// the factor, are still above the request. For a 4000x3000 image and a 500x500 request the
		/// halves are 2000x1500, and 1500/4 = 375 stops the loop at 4.
		/// </summary>
		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// These are the original image heights and widths
			var originalImageHeight = (float)options.OutHeight;
			var originalImageWidth = (float)options.OutWidth;

			// This will be the default scale value          
			double scaleFactor = 1;

			// Check to make sure we need to resize
			if ((originalImageHeight > reqHeight || originalImageWidth > reqWidth))
			{
				// here a loop is used to reduce the size to over the required attribeutes selected.
				var halfHeight = (int)(originalImageHeight / 2);
				var halfWidth = (int)(originalImageWidth / 2);
				while ((halfHeight / scaleFactor > reqHeight) && (halfWidth / scaleFactor > reqWidth))
					scaleFactor *= 2;
			}

			return (int)scaleFactor;
		}

		#endregion

		#region Download
		/// <summary>
		/// Returns early for an empty URL, a file name equal to the URL with its slashes removed, a
		/// target outside the part folder, or a file already on disk. Errors are logged and
		/// rethrown so RetryOnFault can try again.
		/// </summary>
		public static async Task Download(string url, string filename, FileManagment_Parts type)
		{
			if (string.IsNullOrEmpty(url))
				return;
			int line = 0;
			try
			{
				if (url.Replace("/", "") == filename)
					return;

				line = 1;
				var temp = ImagePath(type);
				var target = Path.Combine(temp, filename);
				if (!IsInsideFolder(temp, target))
					return;


				Directory.CreateDirectory(temp);

				line = 2;
				if (File.Exists(target))
					return;

				line = 3;
				WebClient client = new WebClient();
				line = 4;
				var data = await client.DownloadDataTaskAsync(url);
				line = 5;
				var fs = File.Open(target, FileMode.Create, FileAccess.Write);
				await fs.WriteAsync(data, 0, data.Length);
				fs.Close();
				fs.Dispose();
				line = 6;
			}
			catch (Exception ex)
			{
				Loger.StartLog(ex, line + "/" + url + "   " + filename);
				Firebase.Crash.FirebaseCrash.Report(ex);
				throw;
			}
		}
		#endregion

		#region Misc
		/// <summary>
		/// Calls function up to maxTries times and stops at the first success. Only the last
		/// failure is logged and nothing is rethrown, so the returned task completes normally; with
		/// maxTries 0 nothing runs.
		/// </summary>
		public static async Task RetryOnFault(Func<Task> function, int maxTries)
		{
			for (int i = 0; i < maxTries; i++)
			{
				try
				{
					await function().ConfigureAwait(false);
					return;
				}
				catch (Exception ex)
				{
					if (i == maxTries - 1)
					{
						Loger.StartLog(ex, "Tried to retrieve an image for " + maxTries + " times and failed ");
						Firebase.Crash.FirebaseCrash.Report(ex);
					}
				}
			}
		}

		/// <summary>
		/// Both paths are made full first, which resolves ".." segments. The trailing separator
		/// keeps a sibling folder such as "abc2" from matching the folder "abc".
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Gives the upper bound of each size bucket. Both dimensions must be below the bound, so
		/// 299x599 gives 600.
		/// </summary>
		static int GetBin(int width, int height)
		{
			if (width == 0 || height == 0)
				return 0;
			if (width < 300 && height < 300)
				return 300;
			if (width < 600 && height < 600)
				return 600;
			if (width < 900 && height < 900)
				return 900;
			return 0;
		}
		#endregion
	}
}
