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
