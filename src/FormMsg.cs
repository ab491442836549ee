/*
 * A progress window with one label that fills it; Program shows it while camLathe runs and closes
 * it afterwards.
 */
using System.Windows.Forms;

namespace RennoRel
{
	/// <summary>
	/// NC出力計算の進行表示
	/// </summary>
	public class FormMsg : Form
	{
		public Label labelCamMsg = new Label();

		public FormMsg()
		{
			Text = "NC出力";
			Width = 420;
			Height = 90;
			labelCamMsg.Dock = DockStyle.Fill;
			Controls.Add(labelCamMsg);
		}
	}
}
