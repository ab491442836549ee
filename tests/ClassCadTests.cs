using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace RennoRel.Tests
{
	public class ClassCadTests
	{
		/// <summary>
		/// A finishing step offset by 1 toward the stock above the contour: the blocks between the
		/// approach and the retract.
		/// </summary>
		static string[] runOfset(bool para1,params double[][] lines)
		{
			Job.clear();
			Job.step("[SIAGE]",1,siage:1,ofset:2,para1:para1);
			foreach(double[] l in lines)
				Job.add(1,(byte)l[0],l[1],l[2],l[3],l[4],l.Length > 5 ? l[5] : 0,l.Length > 5 ? l[6] : 0);
			Job.mark(1,21,-5,20);
			Job.marks(1,12,-20);
			string[] res = Job.run();
			return res.Skip(5).Take(res.Length-8).ToArray();
		}

		static double[] el(params double[] v)
		{
			return v;
		}

		[Fact]
		public void OfsetCornersFilletsAndNarrowSteps()
		{
			double[][] step = { el(1,0,10,-10,10),el(1,-10,10,-10,15),el(1,-10,15,-20,15) };
			// The inner corner is cut; the outer one gets an arc about the corner, or is extended.
			Assert.Equal(new[] { "Z-9.0F100.0","X30.0","G03X32.0Z-10.0R1.0","G01Z-20.0" },runOfset(true,step));
			Assert.Equal(new[] { "Z-9.0F100.0","X32.0","Z-20.0" },runOfset(false,step));
			// A fillet whose radius shrinks and one whose radius grows.
			Assert.Equal(new[] { "Z-10.0F100.0","G02X24.0Z-11.0R1.0","G01X29.0","G03X32.0Z-12.5R1.5","G01Z-20.0" },
				runOfset(false,el(1,0,10,-10,10),el(2,-12,12,-10,10,-10,12),el(1,-12,12,-12,14.5),
				el(3,-12,14.5,-12.5,15,-12.5,14.5),el(1,-12.5,15,-20,15)));
			// A fillet smaller than the offset vanishes and its neighbours meet.
			Assert.Equal(new[] { "Z-9.5F100.0","X32.0","Z-20.0" },
				runOfset(false,el(1,0,10,-10,10),el(2,-10.5,10.5,-10,10,-10,10.5),el(1,-10.5,10.5,-10.5,15),el(1,-10.5,15,-20,15)));
			// A groove narrower than twice the offset is dropped and the path joined again.
			Assert.Equal(new[] { "Z-10.0F100.0","Z-10.5","Z-20.0" },
				runOfset(true,el(1,0,10,-10,10),el(1,-10,10,-10,9),el(1,-10,9,-10.5,9),el(1,-10.5,9,-10.5,10),el(1,-10.5,10,-20,10)));
		}

		static string[] runRange(bool cw)
		{
			Job.clear();
			Job.step("[ARA1]",1,siage:0.5f,pit:2,ofset:2);
			double[] x = { 0,0,-20,-20 };
			double[] y = { 10,16,16,10 };
			for(int i=0;i<4;i++) {
				int j = cw ? 3-i : i;
				int k = cw ? (6-i)%4 : (i+1)%4;
				Job.add(1,1,x[j],y[j],x[k],y[k]);
			}
			Job.mark(1,22,2,18);
			return Job.run();
		}

		[Fact]
		public void RangeInEitherDirectionGivesTheSamePassesInside()
		{
			string[] ccw = runRange(false);
			Assert.Equal(ccw,runRange(true));
			Assert.Equal(new[] { "G00X36.0Z2.0","X31.0Z-0.5","G01X27.0F100.0","Z-19.5","G00X31.0","X27.0Z-0.5","G01X23.0",
				"Z-19.5","G00X27.0","X23.0Z-0.5","G01X21.0","Z-19.5","G00X23.0","X36.0Z2.0" },ccw.Skip(3).Take(14));
		}

		static bool red(Bitmap bmp,int x,int y)
		{
			for(int i=-1;i<=1;i++)
				for(int j=-1;j<=1;j++)
					if(bmp.GetPixel(x+i,y+j).ToArgb() == Color.Red.ToArgb()) return true;
			return false;
		}

		[Fact]
		public void ToolShapeIsLoadedAndDrawnInPlace()
		{
			string dir = Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(dir,"SetDat"));
			File.WriteAllText(Path.Combine(dir,"SetDat","LatheTool.ini"),"[Data3]\r\nCadFile=tool.cad\r\n");
			using(BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(dir,"SetDat","tool.cad")))) {
				bw.Write((ushort)1);
				bw.Write(3u);
				// A line, a quarter arc counter-clockwise from (10,0) to (0,10), a circle.
				double[][] recs = { new double[] { 1,0,0,0,0,0,20,0 },new double[] { 3,0,0,10,10,0,0,10 },new double[] { 4,-20,-20,5,0,0,0,0 } };
				foreach(double[] r in recs) {
					bw.Write((byte)r[0]);
					bw.Write((byte)1);
					for(int i=1;i<8;i++) bw.Write(r[i]);
					bw.Write(0.0);
					bw.Write(0.0);
					bw.Write(0u);
				}
			}
			ClassApl.aplDir = dir;
			Lathe.setLatheToolCad(3);
			Assert.Equal("tool.cad",Lathe.LatheTCadFile);
			Assert.Equal(3,Lathe.LatheToolData.Count);
			Lathe.LatheTColor = 2;
			for(int n=0;n<2;n++) {
				using(Bitmap bmp = new Bitmap(100,100))
				using(Graphics gr = Graphics.FromImage(bmp)) {
					Lathe.ViewToolImage(gr,50,50);
					Assert.True(red(bmp,60,50));
					Assert.True(red(bmp,57,43));
					Assert.False(red(bmp,57,57));
					Assert.True(red(bmp,35,70));
				}
			}
			Directory.Delete(dir,true);
		}
	}
}
