// Stand-in for the maker's shared library Es.Common (it can't be had): the about box.
using System.Reflection;
using System.Windows.Forms;

namespace Es.Common
{
    public static class EsApplication
    {
        /// <summary>
        /// Shows the running program's name and version.
        /// </summary>
        public static void ShowAboutBox()
        {
            AssemblyName name = (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).GetName();
            MessageBox.Show(name.Name + "\r\n" + "Version " + name.Version, "About " + name.Name,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
