namespace SysFrame.Properties
{
    /// <summary>
    /// 强类型资源类（Properties\Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SysFrame.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap left
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("left"); }
        }

        internal static System.Drawing.Bitmap right
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("right"); }
        }

        internal static System.Drawing.Icon Transparent
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Transparent"); }
        }
    }
}
