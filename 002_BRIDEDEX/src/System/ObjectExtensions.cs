namespace System
{
    /// <summary>
    /// Null checks on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        public static bool IsNull(this object o)
        {
            return o == null;
        }//func

        public static bool IsNotNull(this object o)
        {
            return o != null;
        }//func
    }//eoc
}//eons
