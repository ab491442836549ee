/*
 * Tests run whole jobs and check the NC blocks produced. runMain writes a step list and part data
 * to disk and calls Program.Main, while the arc-groove test builds its lists with Job and uses the
 * step runner directly. Each test first calls Job.clear, because Cam's lists are static and
 * shared. The last test queries Lathe's process-name and tool-name helpers.
 */
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Xunit;

namespace RennoRel.Tests
{
	public class ProgramTests
	{
		static string[] runMain(string dir,string name,bool neji)
		{
			Job.clear();
			Job.step("[SIAGE]",1);
			if(neji) Job.step("[NEJI]",2);
			Job.step("[MIZO]",3);
			string lst = Path.Combine(dir,name + ".lst");
			string dat = Path.Combine(dir,"part.dat");
			string nc = Path.Combine(dir,name + ".nc");
			// The list file holds exactly the strings that Job.step added to Cam.CamList.
			File.WriteAllLines(lst,Cam.CamList.Cast<string>());
			// Each data line begins with the step number, has the pattern in its third field, and
			// then gives xs,ys,xe,ye,cx,cy,r in the order Job.add takes them.
			File.WriteAllLines(dat,new[] {
				"1,1,1,0,10,-10,10,0,0,0","1,2,1,-10,10,-10,15,0,0,0","1,3,1,-10,15,-20,15,0,0,0",
				"1,0,22,0,0,0,0,2,12,0","1,0,23,0,0,0,0,-20,18,0","1,0,24,0,0,0,0,2,18,0",
				"3,1,1,-12,15,-12,12,0,0,0","3,2,1,-12,12,-15,12,0,0,0","3,3,1,-15,12,-15,15,0,0,0",
				"3,0,23,0,0,0,0,-13.5,17,0","3,0,24,0,0,0,0,2,18,0" });
			Program.Main(new[] { lst,dat,nc });
			return File.ReadAllLines(nc);
		}

		[Fact]
		public void MainWritesTheBlocksOfEachStep()
		{
			string dir = Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string[] nc = runMain(dir,"neji",true);
			Assert.Equal(new[] {
				"T0101","S1000M03","M08","G00X24.0Z2.0","G01X20.0Z0.0F50.0","Z-10.0F100.0","X30.0","Z-20.0",
				"X36.0F200.0","G00Z2.0","M05",
				"T0101","S1000M03","M08","G00X34.0Z-13.5","G01X30.0F50.0","X24.0F100.0","X34.0F200.0",
				"X30.0F50.0","X24.0F100.0","X34.0F200.0","G00X36.0Z2.0","M05" },nc);
			// Step 2 ([NEJI]) has no data lines, so the output must match a run without that step.
			Assert.Equal(runMain(dir,"plain",false),nc);
			Directory.Delete(dir,true);
		}

		[Fact]
		public void GrooveWithArcBottomLeavesItsMessageAndNoBlocks()
		{
			Job.clear();
			Job.step("[FREE]",1);
			Job.add(1,1,0,10,-10,10);
			Job.mark(1,22,2,12);
			Job.step("[FREE]",3);
			Job.add(3,1,0,20,-10,20);
			Job.mark(3,22,2,22);
			string[] plain = Job.run();

			Job.clear();
			Job.step("[FREE]",1);
			Job.add(1,1,0,10,-10,10);
			Job.mark(1,22,2,12);
			Job.step("[MIZO]",2);
			Job.add(2,1,-16,14,-16,11);
			Job.add(2,2,-19,11,-16,11,-17.5,11,1.5);
			Job.add(2,1,-19,11,-19,14);
			Job.mark(2,23,-17.5,16);
			Job.step("[FREE]",3);
			Job.add(3,1,0,20,-10,20);
			Job.mark(3,22,2,22);
			// Because the groove's bottom is an arc, step 2 adds no blocks and leaves only the
			// message that names step 2.
			Assert.Equal(plain,Job.run());
			Assert.Equal("第2工程(溝入れ加工)で底辺図形が円弧です。底辺図形は刃幅以上の直線を使用してください。\n",Cam.camMsg);
		}

		[Fact]
		public void ProcessAndToolNames()
		{
			Job.clear();
			Job.step("[SIAGE]",1);
			Job.step("[ARA1]",2);
			Job.step("[SIAGE]",3);
			// Two [SIAGE] steps exist here (1 and 3), and the expected suffix is 3.
			Assert.Equal("仕上げ-3",Lathe.setCamName1("[SIAGE]"));
			Assert.Equal("荒取(範囲)-2",Lathe.setCamName1("[ARA1]"));
			Assert.Equal("-1",Lathe.setCamName1("[XYZ]"));
			Lathe.KouteiItems.Clear();
			Lathe.KouteiItems.Add("仕上げ-1");
			Assert.True(Lathe.chkName("仕上げ-2"));
			Assert.Equal("溝バイト",Lathe.getToolPatern(2));
			Assert.Equal("",Lathe.getToolPatern(5));
		}
	}
}
