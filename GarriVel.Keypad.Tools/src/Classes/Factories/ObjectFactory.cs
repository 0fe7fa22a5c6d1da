namespace GarriVel.Keypad.Tools.Classes.Factories
{
    public static class ObjectFactory
    {
        public static ImagesLoader NewImagesLoaderClass()
        {
            return new ImagesLoaderClass();
        }

        public static TrayIcon NewTrayIconClass()
        {
            return new TrayIconClass();
        }
    }
}
