// The project's Properties/Resources (a generated class in the original, not in the repo): the images that
// FormAbout shows, read from Properties/Resources.resx.
namespace TriVibeConfigurator.Properties
{
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and reused by later calls.
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("TriVibeConfigurator.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap _switch
        {
            // Gives null when the resources hold no object named "switch".
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("switch"); }
        }
    }
}
