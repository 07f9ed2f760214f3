namespace IXRIVAN
{
    /// <summary>
    /// Carries a .NET object across a Java boundary (filter results) and back.
    /// </summary>
    public static class JavaObjectExtensions
    {
        class JavaHolder : Java.Lang.Object
        {
            public readonly object Instance;

            public JavaHolder(object instance)
            {
                Instance = instance;
            }
        }

        public static Java.Lang.Object ToJavaObject<T>(this T obj)
        {
            return new JavaHolder(obj);
        }

        public static T ToNetObject<T>(this Java.Lang.Object obj)
        {
            return (T)((JavaHolder)obj).Instance;
        }
    }
}
