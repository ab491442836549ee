using NcLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RennoRel.Tests
{
	/// <summary>
	/// Builds a job in Cam's lists and runs it through the step runner.
	/// </summary>
	static class Job
	{
		public static void clear()
		{
			Cam.CamList.Clear();
			Cam.CamDat.Clear();
		}

		/// <summary>
		/// A step marker and its 35 header values: tool 0101, S1000, feeds 100/50/200, M08, end block M05.
		/// </summary>
		public static void step(string kind,uint no,float siage = 0,float pit = 0,int count = 1,int ofset = 0,
			bool para1 = false,int hpoint = 0,float width = 3,int houkou = 0)
		{
			Cam.CamList.Add(kind);
			Cam.CamList.AddRange(new string[] { no.ToString(),"0","0101",hpoint.ToString(),"0","0",width.ToString(),
				houkou.ToString(),"TOOL","0","1000","100","50","200","0","0",siage.ToString(),pit.ToString(),
				count.ToString(),ofset.ToString(),"0","","M05","False","False","","True","False","False",
				para1.ToString(),"False","False","False","0202","" });
		}

		public static void add(uint no,byte patern,double xs,double ys,double xe,double ye,double cx = 0,double cy = 0,double r = 0)
		{
			CamData cd = new CamData();
			cd.ID1 = no;
			cd.Patern = patern;
			cd.Xs = xs;
			cd.Ys = ys;
			cd.Xe = xe;
			cd.Ye = ye;
			cd.Cx = cx;
			cd.Cy = cy;
			cd.R = r;
			Cam.CamDat.Add(cd);
		}

		public static void mark(uint no,byte patern,double x,double y)
		{
			add(no,patern,0,0,0,0,x,y);
		}

		public static string[] run()
		{
			using(FormMsg fm = new FormMsg()) {
				Cam.fmMsg = fm;
				new Cam().camLathe();
			}
			string[] nc = new string[Cam.NcList.Count];
			Cam.NcList.CopyTo(nc,0);
			return nc;
		}

		/// <summary>
		/// Approach (2,y+2), feed retract to (xEnd,y+8), rapid to (2,y+8).
		/// </summary>
		public static void marks(uint no,double y,double xEnd)
		{
			mark(no,22,2,y+2);
			mark(no,23,xEnd,y+8);
			mark(no,24,2,y+8);
		}
	}
}
