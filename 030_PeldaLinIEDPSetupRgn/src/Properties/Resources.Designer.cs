namespace SetupRgn.Properties
{
    using System;

    /// <summary>
    /// Strongly typed access to Resources.resx (the wizard's header and welcome images).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SetupRgn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap logotop
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("logotop"))); }
        }

        internal static System.Drawing.Bitmap logol
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("logol"))); }
        }
    }
}
