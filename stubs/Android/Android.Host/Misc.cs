// Stand-in for the Android host: namespaces the app names in using directives only.
namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }
    public class OvalShape : Shape { }
    public class RectShape : Shape { }
    public class RoundRectShape : RectShape { public RoundRectShape(float[] outerRadii, Android.Graphics.RectF inset, float[] innerRadii) { } }
}

namespace Android.Opengl
{
    public static class GLES20 { }
}

namespace Android.Icu.Text
{
    public class ListFormatter : Java.Lang.Object { }
}

namespace Android.Support.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class NonNullAttribute : System.Attribute { }
    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class NullableAttribute : System.Attribute { }
}

namespace Android.Host
{
    /// <summary>FindViewById&lt;T&gt; as Xamarin's: null when absent, an InvalidCastException when the view is of another type.</summary>
    public static class ViewCast
    {
        public static T To<T>(Android.Views.View v, int id) where T : Android.Views.View
        {
            if (v == null) return null;
            if (v is T t) return t;
            throw new System.InvalidCastException("Unable to convert instance of type '" + v.GetType().FullName + "' to type '" + typeof(T).FullName + "' (view " + (Screen.Id(id) ?? id.ToString()) + ")");
        }
    }
}
