using System.Drawing;

namespace talnenia.SSTray.Properties
{
	/// <summary>
	/// The tray icons, embedded in the program: SystemShield on (ss), SystemShield off (ssDisabled) and
	/// System Mechanic (smud). The icon files are blank placeholders until the product's art is added.
	/// </summary>
	internal static class Resources
	{
		internal static Icon ss
		{
			get { return GetIcon("ss"); }
		}

		internal static Icon ssDisabled
		{
			get { return GetIcon("ssDisabled"); }
		}

		internal static Icon smud
		{
			get { return GetIcon("smud"); }
		}

		private static Icon GetIcon(string name)
		{
			using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("talnenia.SSTray.Properties." + name + ".ico"))
			{
				return new Icon(stream);
			}
		}
	}
}
