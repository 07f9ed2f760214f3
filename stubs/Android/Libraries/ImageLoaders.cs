// Stand-in for the Android host's image loader bindings (Square.Picasso, Com.Bumptech.Glide): loading
// sets the image's source on the ImageView (shown on the screen); nothing is fetched or decoded.
using System;
using Android.Content;
using Android.Widget;

namespace Square.Picasso
{
    public sealed class Picasso : Java.Lang.Object
    {
        static readonly Picasso Shared = new Picasso();
        Picasso() { }
        public static Picasso With(Context context) => Shared;
        public static Picasso Get() => Shared;
        public RequestCreator Load(string path) => new RequestCreator(path);
        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator(uri?.ToString());
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(file?.AbsolutePath);
        public RequestCreator Load(int resourceId) => new RequestCreator("@drawable/" + (Android.Host.HostResources.Name("Drawable", resourceId) ?? resourceId.ToString()));
        public void CancelRequest(ImageView view) { }
    }

    public interface ICallback : Android.Runtime.IJavaObject { void OnSuccess(); void OnError(); }

    public sealed class RequestCreator : Java.Lang.Object
    {
        readonly string _source;
        string _placeholder;
        internal RequestCreator(string source) { _source = source; }
        public RequestCreator Placeholder(int resId) { _placeholder = "@drawable/" + Android.Host.HostResources.Name("Drawable", resId); return this; }
        /// <summary>
        /// The error drawable is ignored, because loads here never fail.
        /// </summary>
        public RequestCreator Error(int resId) => this;
        public RequestCreator Resize(int w, int h) => this;
        public RequestCreator CenterCrop() => this;
        public RequestCreator CenterInside() => this;
        public RequestCreator Fit() => this;
        public RequestCreator NoFade() => this;
        public RequestCreator Rotate(float degrees) => this;
        public RequestCreator Transform(Java.Lang.Object transformation) => this;
        public RequestCreator SkipMemoryCache() => this;
        public void Into(ImageView target) => target.HostSource = _source ?? _placeholder;
        /// <summary>
        /// OnSuccess runs at once and every time, unlike Picasso, which calls back after loading
        /// and calls OnError on failure.
        /// </summary>
        public void Into(ImageView target, ICallback callback) { Into(target); callback?.OnSuccess(); }
    }
}

namespace Com.Bumptech.Glide
{
    public sealed class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
        public static RequestManager With(Android.App.Activity activity) => new RequestManager();
        public static RequestManager With(Android.Support.V4.App.FragmentActivity activity) => new RequestManager();
        public static RequestManager With(Android.Support.V4.App.Fragment fragment) => new RequestManager();
        public static RequestManager With(Android.Views.View view) => new RequestManager();
        /// <summary>
        /// Each call returns a new Glide, where the library returns one shared instance.
        /// </summary>
        public static Glide Get(Context context) => new Glide();
        public void ClearMemory() { }
    }

    public sealed class RequestManager : Java.Lang.Object
    {
        public DrawableTypeRequest Load(string path) => new DrawableTypeRequest(path);
        public DrawableTypeRequest Load(Java.IO.File file) => new DrawableTypeRequest(file?.AbsolutePath);
        public DrawableTypeRequest Load(Android.Net.Uri uri) => new DrawableTypeRequest(uri?.ToString());
        public DrawableTypeRequest Load(int resourceId) => new DrawableTypeRequest("@drawable/" + (Android.Host.HostResources.Name("Drawable", resourceId) ?? resourceId.ToString()));
        public DrawableTypeRequest Load(Java.Lang.Integer resourceId) => Load(resourceId.IntValue());
        public DrawableTypeRequest Load(byte[] model) => new DrawableTypeRequest("bytes " + (model?.Length ?? 0));
        public void Clear(Android.Views.View view) { if (view is ImageView i) i.HostSource = null; }
    }

    public class DrawableRequestBuilder : Java.Lang.Object
    {
        readonly string _source;
        internal DrawableRequestBuilder(string source) { _source = source; }
        public DrawableRequestBuilder Thumbnail(float sizeMultiplier) => this;
        public DrawableRequestBuilder Placeholder(int resId) => this;
        public DrawableRequestBuilder Error(int resId) => this;
        public DrawableRequestBuilder CenterCrop() => this;
        public DrawableRequestBuilder FitCenter() => this;
        public DrawableRequestBuilder DontAnimate() => this;
        public DrawableRequestBuilder CrossFade() => this;
        public DrawableRequestBuilder Override(int w, int h) => this;
        public DrawableRequestBuilder SkipMemoryCache(bool skip) => this;
        public DrawableRequestBuilder DiskCacheStrategy(Java.Lang.Object strategy) => this;
        /// <summary>
        /// Returns null here, where Glide returns the target that the load goes into.
        /// </summary>
        public Java.Lang.Object Into(ImageView view) { view.HostSource = _source; return null; }
    }

    public sealed class DrawableTypeRequest : DrawableRequestBuilder
    {
        internal DrawableTypeRequest(string source) : base(source) { }
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        public static DiskCacheStrategy All { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy Result { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy Source { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Load.Model { public class GlideUrl : Java.Lang.Object { public GlideUrl(string url) { } } }
namespace Com.Bumptech.Glide.Load.Resource.Drawable { public class GlideDrawable : Android.Graphics.Drawables.Drawable { } }
namespace Com.Bumptech.Glide.Request.Animation { public interface IGlideAnimation : Android.Runtime.IJavaObject { } }

namespace DE.Hdodenhof.Circleimageview
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context) { }
        public CircleImageView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int BorderWidth { get; set; }
        public Android.Graphics.Color BorderColor { get; set; }
    }
}
