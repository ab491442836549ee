/*
 * xUnit tests that build a job with the Job helper, run it, and compare the NC lines returned by
 * Job.run with the expected blocks. They cover finishing, arc output settings, manual paths,
 * profile and range roughing, and grooves.
 */
using System;
using System.Linq;
using Xunit;

namespace RennoRel.Tests
{
	public class CamTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test and calls Dispose afterwards; restoring the
		/// static Cam settings here keeps one test's settings from leaking into the next.
		/// </summary>
		public void Dispose()
		{
			Cam.Para4 = false;
			Cam.Para16 = true;
			Cam.IJKModeSet = false;
			Cam.seigyo = 0;
			Cam.chkMaxR = 1000;
		}

		static readonly string[] head = { "T0101","S1000M03","M08" };

		/// <summary>
		/// Wraps an expected body with the common header and the trailing M05: nc("G00Z2.0") gives
		/// T0101, S1000M03, M08, G00Z2.0, M05.
		/// </summary>
		static string[] nc(params string[] body)
		{
			return head.Concat(body).Concat(new[] { "M05" }).ToArray();
		}

		/// <summary>
		/// A finishing step on a line, an arc of 270 degrees and a line, at y or mirrored below the axis.
		/// </summary>
		static string[] runArc(double sg)
		{
			// With sg = -1 the path is mirrored below the axis, and the arc becomes Patern 2 with
			// its stored ends swapped, so it still runs from (-5,-10) to (-7.5,-7.5).
			Job.clear();
			Job.step("[SIAGE]",1);
			Job.add(1,1,0,10*sg,-5,10*sg);
			if(sg > 0)
				Job.add(1,3,-5,10,-7.5,7.5,-7.5,10,2.5);
			else Job.add(1,2,-7.5,-7.5,-5,-10,-7.5,-10,2.5);
			Job.add(1,1,-7.5,7.5*sg,-15,7.5*sg);
			Job.mark(1,22,2,12*sg);
			Job.mark(1,23,-15,18*sg);
			Job.mark(1,24,2,18*sg);
			return Job.run();
		}

		[Fact]
		public void FinishingStepWritesModalBlocks()
		{
			Job.clear();
			Job.step("[SIAGE]",1);
			Job.add(1,1,0,10,-10,10);
			Job.add(1,1,-10,10,-10,15);
			Job.add(1,1,-10,15,-20,15);
			Job.marks(1,10,-20);
			// X is written as a diameter (Y 10 gives X20.0), and words equal to the previous ones
			// are left out, so "X30.0" appears without a Z.
			Assert.Equal(nc("G00X24.0Z2.0","G01X20.0Z0.0F50.0","Z-10.0F100.0","X30.0","Z-20.0","X36.0F200.0","G00Z2.0"),Job.run());
		}

		[Fact]
		public void ArcBranches()
		{
			// The arc sweeps 270 degrees and comes out with a negative R. In IJK mode, K is the
			// centre's Z minus the start Z: -7.5 - (-5) = -2.5. With seigyo 1, L replaces R.
			Assert.Equal(nc("G00X24.0Z2.0","G01X20.0Z0.0F50.0","Z-5.0F100.0","G03X15.0Z-7.5R-2.5","G01Z-15.0","X36.0F200.0","G00Z2.0"),runArc(1));
			Cam.IJKModeSet = true;
			Assert.Contains("G03X15.0Z-7.5K-2.5",runArc(1));
			Cam.IJKModeSet = false;
			Cam.seigyo = 1;
			Assert.Contains("G03X15.0Z-7.5L-2.5",runArc(1));
			// With chkMaxR of 2, below the radius of 2.5, the arc becomes G01 chords. Each chord
			// end is checked, after halving X back to a radius, to lie within 0.002 of the circle
			// centred at Z -7.5, X 10.
			Cam.chkMaxR = 2;
			string[] res = runArc(1);
			int st = Array.IndexOf(res,"Z-5.0F100.0") + 1;
			int ed = Array.IndexOf(res,"Z-15.0");
			Assert.True(ed - st > 10);
			Assert.Equal("X15.0Z-7.5",res[ed-1]);
			// G01 chords, each ending on the arc.
			for(int i=st;i<ed;i++) {
				Assert.StartsWith("X",res[i]);
				double x = double.Parse(res[i].Substring(res[i].IndexOf('X')+1,res[i].IndexOf('Z')-res[i].IndexOf('X')-1))/2;
				double z = double.Parse(res[i].Substring(res[i].IndexOf('Z')+1));
				Assert.InRange(Math.Sqrt((z+7.5)*(z+7.5)+(x-10)*(x-10)),2.498,2.502);
			}
		}

		[Fact]
		public void ShortWordsRadiusAndBelowTheAxis()
		{
			Job.clear();
			Cam.Para4 = true;
			Cam.Para16 = false;
			// With radius output, the mirrored path writes the same positive X values that the
			// diameter run wrote doubled, and the arc still comes out as G3.
			Assert.Equal(nc("G0X12.0Z2.0","G1X10.0Z0.0F50.0","Z-5.0F100.0","G3X7.5Z-7.5R-2.5","G1Z-15.0","X18.0F200.0","G0Z2.0"),runArc(-1));
		}

		[Fact]
		public void ManualPathAndProfileRoughing()
		{
			Job.clear();
			Job.step("[FREE]",1);
			Job.add(1,0,2,12,1,10);
			Job.add(1,1,1,10,-10,10);
			Job.add(1,3,-10,10,-12,12,-10,12,2);
			Job.add(1,0,-12,12,2,12);
			Job.mark(1,22,2,12);
			// In the expected output, the Patern 0 elements appear as the G00 moves: X20.0Z1.0
			// before the cut, and the final G00Z2.0.
			Assert.Equal(nc("G00X24.0Z2.0","X20.0Z1.0","G01Z-10.0F100.0","G03X24.0Z-12.0R-2.0","G00Z2.0"),Job.run());

			// Three passes a pitch apart toward the stock-side point, the last on the contour.
			Job.clear();
			Job.step("[ARA2]",1,pit:1,count:3,ofset:1);
			Job.add(1,1,0,10,-10,10);
			Job.add(1,1,-10,10,-10,15);
			Job.add(1,1,-10,15,-20,15);
			Job.mark(1,21,-5,20);
			Job.marks(1,10,-20);
			// The three passes sit 2, 1 and 0 above the contour, starting at X24.0, X22.0 and
			// X20.0 at the face.
			Assert.Equal(nc("G00X24.0Z2.0","G01Z0.0F50.0","Z-8.0F100.0","X34.0","Z-20.0","X36.0F200.0","G00Z2.0",
				"X24.0","G01X22.0Z0.0F50.0","Z-9.0F100.0","X32.0","Z-20.0","X36.0F200.0","G00Z2.0",
				"X24.0","G01X20.0Z0.0F50.0","Z-10.0F100.0","X30.0","Z-20.0","X36.0F200.0","G00Z2.0"),Job.run());
		}

		[Fact]
		public void RangeRoughingByLevels()
		{
			Job.clear();
			Job.step("[ARA1]",1,pit:2);
			Job.add(1,1,0,10,0,16);
			Job.add(1,1,0,16,-17,16);
			Job.add(1,3,-17,16,-20,13,-17,13,3);
			Job.add(1,1,-20,13,-20,10);
			Job.add(1,1,-20,10,0,10);
			Job.mark(1,22,2,18);
			// The first level, Y 14, stops where the radius-3 corner centred at (-17,13) reaches Y
			// 14: -17 - √(9 - 1) = -19.828.
			Assert.Equal(nc("G00X36.0Z2.0","X32.0Z0.0","G01X28.0F100.0","Z-19.828","G00X32.0",
				"X28.0Z0.0","G01X24.0","Z-20.0","G00X28.0","X24.0Z0.0","G01X20.0","Z-20.0","G00X24.0","X36.0Z2.0"),Job.run());
		}

		static string[] runGroove(double bottom)
		{
			Job.clear();
			Job.step("[MIZO]",1,pit:2);
			Job.add(1,1,-16,14,-16,bottom);
			Job.add(1,1,-16,bottom,-20,bottom);
			Job.add(1,1,-20,bottom,-20,14);
			Job.mark(1,23,-18,16);
			Job.mark(1,24,2,18);
			return Job.run();
		}

		[Fact]
		public void PitchedGroovesReachTheBottom()
		{
			// Each band: across to the wall, down it, back to the middle, up, the other wall.
			Assert.Equal(nc("G00X32.0Z-18.0","G01X28.0Z-17.5F100.0","X24.0","Z-18.0","X28.0F200.0","Z-18.5F100.0","X24.0","Z-18.0",
				"Z-17.5","X16.0","Z-18.0","X24.0F200.0","Z-18.5F100.0","X16.0","Z-18.0","X32.0F200.0","G00X36.0Z2.0"),runGroove(8));
			string[] res = runGroove(8.5);
			// With the bottom at 8.5, the last band is clamped to X17.0 and never reaches X16.0.
			Assert.Equal(2,res.Count(s => s == "X17.0"));
			Assert.DoesNotContain("X16.0",res);

			Job.clear();
			Job.step("[MIZO]",1,pit:2,houkou:2);
			Job.add(1,1,0,14,-6,14);
			Job.add(1,1,-6,14,-6,10);
			Job.add(1,1,-6,10,0,10);
			Job.mark(1,23,2,12);
			Job.mark(1,24,2,12);
			// With houkou 2, the levels step along Z across a face groove instead of along X.
			Assert.Equal(nc("G00X24.0Z2.0","G01X25.0Z0.0F100.0","Z-2.0","X24.0","Z0.0F200.0","X23.0F100.0","Z-2.0","X24.0",
				"X25.0","Z-6.0","X24.0","Z-2.0F200.0","X23.0F100.0","Z-6.0","X24.0","F200.0","G00Z2.0"),Job.run());
		}

		[Fact]
		public void FlatSegmentsAfterTheBottomStayOnSideTwo()
		{
			// A shoulder beyond a radial groove, and a face below a face groove.
			Job.clear();
			Job.step("[MIZO]",1);
			Job.add(1,1,-16,14,-16,8);
			Job.add(1,1,-16,8,-20,8);
			Job.add(1,1,-20,8,-20,14);
			Job.add(1,1,-20,14,-30,14);
			Job.mark(1,23,-18,16);
			Job.mark(1,24,2,18);
			// The shoulder at Y 14 beyond the groove is cut as part of the second side, after the
			// bottom.
			Assert.Equal(nc("G00X32.0Z-18.0","G01X28.0Z-17.5F50.0","X16.0F100.0","Z-18.0","X32.0F200.0",
				"X28.0Z-28.5F50.0","Z-18.5F100.0","X16.0","Z-18.0","X32.0F200.0","G00X36.0Z2.0"),Job.run());

			Job.clear();
			Job.step("[MIZO]",1,houkou:2);
			Job.add(1,1,0,14,-6,14);
			Job.add(1,1,-6,14,-6,10);
			Job.add(1,1,-6,10,0,10);
			Job.add(1,1,0,10,0,4);
			Job.mark(1,23,2,12);
			Job.mark(1,24,2,12);
			Assert.Equal(nc("G00X24.0Z2.0","G01X25.0Z0.0F50.0","Z-6.0F100.0","X24.0","Z2.0F200.0",
				"X11.0Z0.0F50.0","X23.0F100.0","Z-6.0","X24.0","Z2.0F200.0"),Job.run());
		}
	}
}
