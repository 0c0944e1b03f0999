// Strongly typed access to Properties/Resources.resx (the designer file was not in the repo):
// the three bitmaps FormMain's designer code loads.
namespace ElsaviaComLaunchPad.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ElsaviaComLaunchPad.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap brimenia_newlogo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("brimenia_newlogo"); }
        }

        internal static global::System.Drawing.Bitmap button_bg
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("button_bg"); }
        }

        internal static global::System.Drawing.Bitmap elsavia_com_small
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("elsavia_com_small"); }
        }
    }
}
