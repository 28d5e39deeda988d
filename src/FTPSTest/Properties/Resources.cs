using System.Drawing;

namespace FTPSTest.Properties
{
	/// <summary>
	/// The button images of ftpgui, embedded from Resources/*.png. They are blank placeholders:
	/// the real icons are not part of the repository.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap baseline_pause_black_48dp => Load("baseline_pause_black_48dp");
		internal static Bitmap baseline_stop_black_48dp => Load("baseline_stop_black_48dp");
		internal static Bitmap baseline_delete_black_48dp => Load("baseline_delete_black_48dp");
		internal static Bitmap baseline_play_arrow_black_48dp => Load("baseline_play_arrow_black_48dp");
		internal static Bitmap baseline_repeat_black_48dp => Load("baseline_repeat_black_48dp");

		static Bitmap Load(string name)
		{
			return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("FTPSTest.Resources." + name + ".png"));
		}
	}
}
