namespace GalroRa.ElsaviaComClient.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (build date and toolbar images)
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("GalroRa.ElsaviaComClient.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string BuildDate => ResourceManager.GetString("BuildDate");
        internal static global::System.Drawing.Bitmap play => (global::System.Drawing.Bitmap)ResourceManager.GetObject("play");
        internal static global::System.Drawing.Bitmap pause => (global::System.Drawing.Bitmap)ResourceManager.GetObject("pause");
        internal static global::System.Drawing.Bitmap openfold1 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("openfold1");
        internal static global::System.Drawing.Bitmap load => (global::System.Drawing.Bitmap)ResourceManager.GetObject("load");
        internal static global::System.Drawing.Bitmap raw1 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("raw1");
        internal static global::System.Drawing.Bitmap displacement => (global::System.Drawing.Bitmap)ResourceManager.GetObject("displacement");
        internal static global::System.Drawing.Bitmap filter => (global::System.Drawing.Bitmap)ResourceManager.GetObject("filter");
        internal static global::System.Drawing.Bitmap options1 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("options1");
        internal static global::System.Drawing.Bitmap connect => (global::System.Drawing.Bitmap)ResourceManager.GetObject("connect");
        internal static global::System.Drawing.Bitmap disconnect => (global::System.Drawing.Bitmap)ResourceManager.GetObject("disconnect");
    }
}
