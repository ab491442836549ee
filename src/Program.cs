/*
 * Runs one NC output from the command line: reads the step list into CamList, reads the
 * comma-separated geometry into CamDat, runs camLathe with the progress form shown, and writes
 * NcList to the third path. All three files use Shift-JIS, and numbers are parsed with the
 * invariant culture, so the decimal point is '.'.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NcLibrary;

namespace RennoRel
{
	public static class Program
	{
		/// <summary>
		/// RennoRel.exe 工程リスト 図形データ NCファイル
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// With fewer than three arguments, a usage message is shown and nothing is read or
			// written.
			if(args.Length < 3) {
				MessageBox.Show("使い方: RennoRel.exe <工程リスト> <図形データ> <NCファイル>");
				return;
			}
			ClassApl.aplDir = Application.StartupPath;
			Encoding sjis = Encoding.GetEncoding("Shift-JIS");
			Cam.CamList.Clear();
			Cam.CamList.AddRange(File.ReadAllLines(args[0],sjis));
			Cam.CamDat.Clear();
			foreach(string line in File.ReadAllLines(args[1],sjis)) {
				// Blank lines are skipped; a line with fewer than ten fields, or with a field that
				// does not parse, throws and ends the run.
				if(line.Trim() == "") continue;
				// ID1,ID2,Patern,Xs,Ys,Xe,Ye,Cx,Cy,R
				string[] v = line.Split(',');
				CamData cd = new CamData();
				cd.ID1 = uint.Parse(v[0],CultureInfo.InvariantCulture);
				cd.ID2 = uint.Parse(v[1],CultureInfo.InvariantCulture);
				cd.Patern = byte.Parse(v[2],CultureInfo.InvariantCulture);
				cd.Xs = double.Parse(v[3],CultureInfo.InvariantCulture);
				cd.Ys = double.Parse(v[4],CultureInfo.InvariantCulture);
				cd.Xe = double.Parse(v[5],CultureInfo.InvariantCulture);
				cd.Ye = double.Parse(v[6],CultureInfo.InvariantCulture);
				cd.Cx = double.Parse(v[7],CultureInfo.InvariantCulture);
				cd.Cy = double.Parse(v[8],CultureInfo.InvariantCulture);
				cd.R = double.Parse(v[9],CultureInfo.InvariantCulture);
				Cam.CamDat.Add(cd);
			}
			Cam.fmMsg = new FormMsg();
			Cam.fmMsg.Show();
			new Cam().camLathe();
			Cam.fmMsg.Close();
			string[] nc = new string[Cam.NcList.Count];
			Cam.NcList.CopyTo(nc,0);
			File.WriteAllLines(args[2],nc,sjis);
			// Any message collected by the run is shown after the file has been written.
			if(Cam.camMsg != "")
				MessageBox.Show(Cam.camMsg);
		}
	}
}
