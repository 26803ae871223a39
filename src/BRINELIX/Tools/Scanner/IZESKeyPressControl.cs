using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
	/// <summary> A cell capable of responding to KeyPress events. </summary>
	public interface IZESKeyPressControl
	{

		/// <summary> Respond to a KeyPress event. </summary>
		/// <param name="sender"> Source of the event. </param>
		/// <param name="e"> Key press event arguments. </param>
		void KeyPressed (object sender, KeyPressEventArgs e);

	}
}
