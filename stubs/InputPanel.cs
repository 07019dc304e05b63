// Stand-in for the Pocket PC's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel): a desktop has a
// real keyboard, so showing or hiding the panel only records the wish.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool _enabled;

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				// This only stores the value; the real InputPanel shows or hides the soft
				// keyboard.
				_enabled = value;
			}
		}
	}
}
