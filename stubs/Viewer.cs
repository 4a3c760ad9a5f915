// Stand-in for SMath Studio's viewer (SMath.UI.dll): only what Program.cs calls.
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SMath.UI
{
	public class Host
	{
	}
}

namespace SMath.Viewer
{
	public static class ViewerStarter
	{
		public static Assembly Program;

		public static void Init(Assembly program, bool compressAssemblies)
		{
			Program = program;
		}
	}

	public class Viewer : Form
	{
		public Viewer(string linkedBook, bool autoHideButtons, bool useHiddenScroll, bool customFileManager, string projectId, Icon icon)
		{
			Text = ViewerStarter.Program.GetName().Name + " - " + projectId;
			if (icon != null) Icon = icon;
		}
	}
}
