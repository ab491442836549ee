// Stands in for the maker's NcLibrary, which can't be had: the geometry helpers that the program calls.
using System;

namespace NcLibrary
{
	public static class Call
	{
		/// <summary>
		/// 同一とみなす距離
		/// </summary>
		public const double epsNc = 0.001;

		public static double lCall(double x1,double y1,double x2,double y2)
		{
			return Math.Sqrt((x2-x1)*(x2-x1) + (y2-y1)*(y2-y1));
		}

		public static bool chkEps(double a,double b)
		{
			return Math.Abs(a-b) < epsNc;
		}

		public static bool chkEps(double x1,double y1,double x2,double y2)
		{
			return lCall(x1,y1,x2,y2) < epsNc;
		}

		/// <summary>
		/// (cx,cy) から見た (x,y) の角度 (0 - 2π)
		/// </summary>
		public static double angleCall_R(double x,double y,double cx,double cy)
		{
			double n = Math.Atan2(y-cy,x-cx);
			if(n < 0) n += Math.PI*2;
			return n;
		}

		/// <summary>
		/// 始点から終点までの反時計回りの角度 (0 - 2π、始点と終点が同じなら 2π)
		/// </summary>
		public static double kakudo_r(double xs,double ys,double xe,double ye,double cx,double cy)
		{
			double n = angleCall_R(xe,ye,cx,cy) - angleCall_R(xs,ys,cx,cy);
			if(n <= 0) n += Math.PI*2;
			return n;
		}

		public static T2Ddata tyuuten(double xs,double ys,double xe,double ye)
		{
			T2Ddata pnt = new T2Ddata();
			pnt.x = (xs+xe)/2.0;
			pnt.y = (ys+ye)/2.0;
			return pnt;
		}

		public static void swapDouble(ref double a,ref double b)
		{
			double tm = a;
			a = b;
			b = tm;
		}
	}
}
