namespace DemoApp
{
    public static class App
    {
        /// <summary>
        /// The pictures folder that TakeAPicture2 creates.
        /// </summary>
        public static Java.IO.File _dir;
    }
}
