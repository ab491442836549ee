/*
 * Holds the shared state of one turning NC run: the step list, the step geometry, the output block
 * list, and the last S, F, G00, X and Z values written. camLathe resets the output and modal
 * state, then walks CamList and hands each recognised step marker to a CamSubL method. setFormatF,
 * setXpos and setZpos return an empty word when it equals the last one written, and atcOutPutLathe
 * clears the G00, X and Z memory at each tool change. The geometry helpers reverse a path, test
 * which side a point lies on, and slice a closed range into constant-Y levels for roughing. They
 * also cut a path into bands between two levels for grooves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

using NcLibrary;

namespace RennoRel
{
	/// <summary>
	/// 工程データ、NCワードとNCブロックの出力
	/// </summary>
	public class Cam
	{
		#region 工程データ
		/// <summary>
		/// 工程マーカーとヘッダー値
		/// </summary>
		public static StringCollection CamList = new StringCollection();
		/// <summary>
		/// 工程の図形データ (CamData)
		/// </summary>
		public static ArrayList CamDat = new ArrayList();
		/// <summary>
		/// 出力したNCブロック
		/// </summary>
		public static StringCollection NcList = new StringCollection();
		/// <summary>
		/// Counts the recognised step markers in the current run, so the first step sees 1;
		/// camLathe resets it to 0.
		/// </summary>
		public static int KouteiNo = 0;
		/// <summary>
		/// Program shows this text after writing the NC file whenever it is not empty; camLathe
		/// clears it at the start of each run.
		/// </summary>
		public static string camMsg = "";
		/// <summary>
		/// Program creates and shows this form before camLathe runs and closes it afterwards.
		/// </summary>
		public static FormMsg fmMsg;
		/// <summary>
		/// atcOutPutLathe writes a spindle block only while this is above 0; camLathe does not
		/// reset it, so it carries over between runs.
		/// </summary>
		public static int SModal = 0;
		/// <summary>
		/// Last feed written; setFormatF compares the raw float against it, so it is reset to 0 to
		/// let the first positive feed of a run through.
		/// </summary>
		public static float FModal = 0;
		/// <summary>
		/// Reset to 255 at the start of a run and at every tool change.
		/// </summary>
		public static byte G00Modal = 255;
		/// <summary>
		/// The last X and Z words are kept as formatted text, so two values that round to the same
		/// three decimals count as equal: 10.0004 and 10.0 both give "X10.0".
		/// </summary>
		private static string XModal = "";
		private static string ZModal = "";
		#endregion

		#region 設定
		/// <summary>
		/// G1 のような短いGワード
		/// </summary>
		public static bool Para4 = false;
		/// <summary>
		/// X を直径で出力
		/// </summary>
		public static bool Para16 = true;
		/// <summary>
		/// 円弧を R でなく I,K で出力
		/// </summary>
		public static bool IJKModeSet = false;
		/// <summary>
		/// 制御装置 (1 は半径を L で出力)
		/// </summary>
		public static int seigyo = 0;
		/// <summary>
		/// 円弧で出力する最大半径
		/// </summary>
		public static double chkMaxR = 1000;
		/// <summary>
		/// 反転した図形で G02 と G03 を入れ替える
		/// </summary>
		public static bool LatheNotArc = true;
		#endregion

		/// <summary>
		/// CamList の工程を順に出力する
		/// </summary>
		public void camLathe()
		{
			// The fields are static and keep their values between calls, so without this reset a
			// second run would append to the old blocks and suppress words left over from it.
			NcList.Clear();
			camMsg = "";
			KouteiNo = 0;
			G00Modal = 255;
			FModal = 0;
			XModal = "";
			ZModal = "";
			CamSubL sub = new CamSubL();
			// Lines that are not markers fall through the switch; each marker passes the index of
			// the line after it, so "[SIAGE]" at index 0 calls subSiage(1).
			for(int i=0;i<CamList.Count;i++) {
				switch(CamList[i]) {
					case "[ARA1]": KouteiNo++; sub.subAra1(i+1); break;
					case "[ARA2]": KouteiNo++; sub.subAra2(i+1); break;
					case "[SIAGE]": KouteiNo++; sub.subSiage(i+1); break;
					case "[MIZO]": KouteiNo++; sub.subMizo(i+1); break;
					case "[NEJI]": KouteiNo++; sub.subNeji(i+1); break;
					case "[KOTEI]": KouteiNo++; sub.subKoteiKakou(i+1); break;
					case "[FREE]": KouteiNo++; sub.subFree(i+1); break;
				}
			}
		}

		#region NCワード
		/// <summary>
		/// 小数点以下3桁まで、最低1桁 (25 は "25.0")
		/// </summary>
		public static string setFormat(double value)
		{
			// Math.Round rounds halves to even by default, and the invariant culture keeps '.' as
			// the decimal point on every locale; for example -19.82843 becomes "-19.828".
			return Math.Round(value,3).ToString("0.0##",CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A feed of zero or less, or one equal to FModal, gives "" and leaves FModal unchanged; 50
		/// then 100 then 100 gives "F50.0", "F100.0" and "".
		/// </summary>
		public static string setFormatF(float feed)
		{
			if(feed > 0 && feed != FModal) {
				FModal = feed;
				return "F" + setFormat(feed);
			}
			return "";
		}

		/// <summary>
		/// The value is formatted as given, with no scaling here; a second call with 20 after
		/// "X20.0" returns "".
		/// </summary>
		public string setXpos(double value)
		{
			string str = "X" + setFormat(value);
			if(str == XModal) return "";
			XModal = str;
			return str;
		}

		public string setZpos(double value)
		{
			string str = "Z" + setFormat(value);
			if(str == ZModal) return "";
			ZModal = str;
			return str;
		}

		public void NcOutStr(string str)
		{
			NcList.Add(str);
		}
		#endregion

		#region NCブロック
		/// <summary>
		/// 工程開始の工具交換。次の移動は G,X,Z を全て出力する。
		/// </summary>
		public void atcOutPutLathe(ref string atcEnd,string atcSt)
		{
			// The spindle block appears only when SModal is positive, so SModal 1000 writes
			// "S1000M03" right after the T block.
			if(atcSt != "") NcOutStr(atcSt);
			NcOutStr("T" + ClassApl.LatheTNo);
			if(SModal > 0) NcOutStr("S" + Convert.ToString(SModal) + "M03");
			// With the memories empty, the next setXpos and setZpos calls cannot match the stored
			// text and always return their word.
			G00Modal = 255;
			XModal = "";
			ZModal = "";
		}

		public void coolOutPut(bool cool1,bool cool2,bool cool3,bool off)
		{
			// M09 takes precedence: when off is set the three coolant flags are ignored; otherwise
			// each set flag adds its own block, in the order M08, M07, M51.
			if(off) {
				NcOutStr("M09");
				return;
			}
			if(cool1) NcOutStr("M08");
			if(cool2) NcOutStr("M07");
			if(cool3) NcOutStr("M51");
		}

		public void atcEndOutPut(string atcEnd)
		{
			if(atcEnd != "") NcOutStr(atcEnd);
		}
		#endregion

		#region 図形の補助
		/// <summary>
		/// 図形の向きを反転する (順序を逆に、直線は始終点を入替え、円弧は 3 と 2 を入替え)
		/// </summary>
		public static void setRootNot(ref ArrayList list,bool flag)
		{
			// Builds a new list from the back; ListData is a struct, so each ld is a copy and the
			// elements of the caller's original ArrayList stay as they were. For example, the line
			// (0,0)-(5,0) becomes (5,0)-(0,0); arcs keep their stored points and only change 2 and
			// 3, which reverses their run direction.
			ArrayList tmp = new ArrayList();
			for(int i=list.Count-1;i>=0;i--) {
				ListData ld = (ListData)list[i];
				if(ld.Patern==1) {
					Call.swapDouble(ref ld.Xs,ref ld.Xe);
					Call.swapDouble(ref ld.Ys,ref ld.Ye);
				}
				else if(ld.Patern==2)
					ld.Patern = 3;
				else if(ld.Patern==3)
					ld.Patern = 2;
				tmp.Add(ld);
			}
			list = tmp;
		}

		/// <summary>
		/// (x,y) が最初の図形の進行方向の左にあるか
		/// </summary>
		public static bool getUpCutChk(ListData ld,double x,double y)
		{
			// For a line, this is the sign of the cross product of its direction and the vector to
			// the point: the line (0,0)-(10,0) and the point (5,1) give 10*1 - 0*5 = 10, which is
			// on the left. For an arc, pattern 3 runs counter-clockwise, so its left is the inside
			// of the circle; any other pattern is treated as clockwise, where left is outside.
			if(ld.Patern==1)
				return (ld.Xe-ld.Xs)*(y-ld.Ys) - (ld.Ye-ld.Ys)*(x-ld.Xs) > 0;
			bool inside = Call.lCall(x,y,ld.Cx,ld.Cy) < Call.lCall(ld.Xs,ld.Ys,ld.Cx,ld.Cy);
			if(ld.Patern==3) return inside;
			return !inside;
		}
		#endregion

		#region 荒取り、溝入れ
		/// <summary>
		/// 範囲 listArray[point] を Y 一定のレベルで荒取りする。レベル k は start + pitch × k (end まで)。
		/// </summary>
		public ArrayList subMENSAKU_Sub4(ArrayList[] listArray,int point,double start,double end,double pitch,int count)
		{
			ArrayList list = listArray[point];
			ArrayList result = new ArrayList();
			// An open range is closed by a line from its last end to its first start.
			ArrayList range = new ArrayList(list);
			// If the range is already closed, this closing line has no length; because its Ys
			// equals its Ye, the half-open test below never adds a crossing from it.
			T2Ddata pe = ClassCad.getRunEd((ListData)list[list.Count-1]);
			T2Ddata ps = ClassCad.getRunSt((ListData)list[0]);
			range.Add(new ListData(0,1,pe.x,pe.y,ps.x,ps.y,0,0,0));
			double yPrev = start;
			// Levels step from start by pitch and are clamped to end. For start 16, end 10 and
			// pitch -2.5, count 3 gives 13.5, 11 and then 10 (8.5 clamped). With count 4, the
			// fourth level is 10 again and is skipped.
			for(int k=1;k<=count;k++) {
				double y = start + pitch*k;
				if((pitch > 0 && y > end) || (pitch < 0 && y < end)) y = end;
				if(Call.chkEps(y,yPrev)) continue;
				// Crossings a hair inside the range, so that a level on its edge meets both sides.
				double yc = y - Math.Sign(pitch)*Call.epsNc/1000;
				List<double> xList = new List<double>();
				foreach(ListData ld in range) {
					if(ld.Patern==1) {
						// The half-open test counts a vertex shared by two lines only once and
						// never matches a horizontal line, which also avoids dividing by zero.
						if((ld.Ys <= yc && yc < ld.Ye) || (ld.Ye <= yc && yc < ld.Ys))
							xList.Add(ld.Xs + (ld.Xe-ld.Xs)*(yc-ld.Ys)/(ld.Ye-ld.Ys));
					}
					else {
						// Solves the circle against the level; d is the half-chord, and each of
						// the two roots counts only if it lies within the arc's sweep. A tangent
						// level (d = 0) adds the same x twice, which then gives a stretch shorter
						// than epsNc and is skipped.
						double r = Call.lCall(ld.Xs,ld.Ys,ld.Cx,ld.Cy);
						double d = r*r - (yc-ld.Cy)*(yc-ld.Cy);
						if(d < 0) continue;
						d = Math.Sqrt(d);
						if(ClassCad.onArc(ld,ld.Cx+d,yc)) xList.Add(ld.Cx+d);
						if(ClassCad.onArc(ld,ld.Cx-d,yc)) xList.Add(ld.Cx-d);
					}
				}
				xList.Sort();
				// Each stretch inside the range is cut from its larger X to its smaller X.
				for(int j=xList.Count-1;j>0;j-=2) {
					double xL = xList[j];
					double xS = xList[j-1];
					if(xL - xS < Call.epsNc) continue;
					// Each stretch adds four elements: a Patern 0 point at xL on the previous
					// level, a line along xL to the new level, a line along the level to xS, and a
					// Patern 0 element from xS back to the previous level.
					result.Add(new ListData(0,0,xL,yPrev,xL,yPrev,0,0,0));
					result.Add(new ListData(0,1,xL,yPrev,xL,y,0,0,0));
					result.Add(new ListData(0,1,xL,y,xS,y,0,0,0));
					result.Add(new ListData(0,0,xS,y,xS,yPrev,0,0,0));
				}
				// The previous level only moves when a level is used, so a level skipped as a
				// duplicate does not change the later retreat height.
				yPrev = y;
			}
			return result;
		}

		/// <summary>
		/// 溝の片側の1段 (Y 一定のレベル y1 から y2 まで)
		/// </summary>
		public ArrayList subMENSAKU_Sub5X(ArrayList path,double y1,double y2,double x,double y,bool flag)
		{
			// Uses the same band routine as subMENSAKU_Sub5Y, with levels compared against Y
			// coordinates.
			return subMENSAKU_Band(path,y1,y2,x,y,false);
		}

		/// <summary>
		/// 溝の片側の1段 (X 一定のレベル x1 から x2 まで)
		/// </summary>
		public ArrayList subMENSAKU_Sub5Y(ArrayList path,double x1,double x2,double x,double y,bool flag)
		{
			return subMENSAKU_Band(path,x1,x2,x,y,true);
		}

		/// <summary>
		/// (x,y) からレベル a へ直線、続いて a と b の間の path。path の残りが1段以内なら終点まで続ける。
		/// </summary>
		private ArrayList subMENSAKU_Band(ArrayList path,double a,double b,double x,double y,bool useX)
		{
			// Splits each element at its crossings of a and b, then keeps a piece when its
			// midpoint lies beyond a, in the direction of b, and not past b. For example, with a =
			// 14 and b = 12 and a path ending at y = 10: |10 - 12| = 2 is at most 2 + epsNc, so
			// runOn is set. The limit at b is then dropped and the band runs to the path's end.
			ArrayList band = new ArrayList();
			T2Ddata pe = ClassCad.getRunEd((ListData)path[path.Count-1]);
			double sgn = Math.Sign(b-a);
			bool runOn = Math.Abs((useX ? pe.x : pe.y) - b) <= Math.Abs(b-a) + Call.epsNc;
			foreach(ListData ld in path) {
				List<double> ts = new List<double>();
				ts.Add(0);
				ts.Add(1);
				addLevelParam(ts,ld,a,useX);
				if(!runOn) addLevelParam(ts,ld,b,useX);
				ts.Sort();
				for(int i=1;i<ts.Count;i++) {
					// When a crossing falls on a parameter that is already in the list, it leaves
					// an interval of near-zero width, which is skipped here.
					if(ts[i] - ts[i-1] < 1e-9) continue;
					T2Ddata pm = getRunPoint(ld,(ts[i-1]+ts[i])/2);
					double m = useX ? pm.x : pm.y;
					// When a equals b, sgn is 0 and no piece can pass, so the band holds only the
					// entry line.
					if(sgn*(m-a) > 1e-9 && (runOn || sgn*(m-b) < 1e-9))
						band.Add(getRunPiece(ld,ts[i-1],ts[i]));
				}
			}
			T2Ddata st = pe;
			// With no pieces kept, the entry line goes straight to the path's end point.
			if(band.Count > 0) st = ClassCad.getRunSt((ListData)band[0]);
			band.Insert(0,new ListData(0,1,x,y,st.x,st.y,0,0,0));
			return band;
		}

		/// <summary>
		/// 図形が level を横切る位置 (進行方向の 0 - 1) を追加する
		/// </summary>
		private void addLevelParam(List<double> ts,ListData ld,double level,bool useX)
		{
			// For a line the parameter is linear: Ys 14, Ye 8 and level 12 give t = (12-14)/(8-14)
			// = 1/3. A line lying parallel to the level adds nothing.
			if(ld.Patern==1) {
				double c0 = useX ? ld.Xs : ld.Ys;
				double c1 = useX ? ld.Xe : ld.Ye;
				if(c0 != c1) addParam(ts,(level-c0)/(c1-c0));
				return;
			}
			// For an arc, v is the level's offset from the centre in units of the radius, and |v|
			// > 1 means the level misses the circle. Each candidate angle is measured from the run
			// start in the run direction, wrapped into 0 to 2π and divided by the sweep. For
			// example, a pattern 3 arc with centre (0,0) runs from (2,0) to (0,2), so n = π/2; a Y
			// level of 1 gives q = π/6 and t = 1/3, while π - q gives 5/3 and is dropped.
			double r = Call.lCall(ld.Xs,ld.Ys,ld.Cx,ld.Cy);
			double v = (level - (useX ? ld.Cx : ld.Cy))/r;
			if(Math.Abs(v) > 1) return;
			double n = Call.kakudo_r(ld.Xs,ld.Ys,ld.Xe,ld.Ye,ld.Cx,ld.Cy);
			T2Ddata ps = ClassCad.getRunSt(ld);
			double a0 = Call.angleCall_R(ps.x,ps.y,ld.Cx,ld.Cy);
			double q = useX ? Math.Acos(v) : Math.Asin(v);
			double[] angles = useX ? new double[] {q,-q} : new double[] {q,Math.PI-q};
			foreach(double an in angles) {
				double t = ld.Patern==3 ? an - a0 : a0 - an;
				t = t - Math.Floor(t/(Math.PI*2))*Math.PI*2;
				addParam(ts,t/n);
			}
		}

		private void addParam(List<double> ts,double t)
		{
			// Only values strictly between 0 and 1 are added, because both ends are already in the
			// list.
			if(t > 0 && t < 1) ts.Add(t);
		}

		/// <summary>
		/// t is the fraction of the run from the start point. On the arc in the example above, t =
		/// 1/3 turns π/6 from (2,0) and gives about (1.732, 1).
		/// </summary>
		private T2Ddata getRunPoint(ListData ld,double t)
		{
			T2Ddata p = new T2Ddata();
			if(ld.Patern==1) {
				p.x = ld.Xs + (ld.Xe-ld.Xs)*t;
				p.y = ld.Ys + (ld.Ye-ld.Ys)*t;
				return p;
			}
			double r = Call.lCall(ld.Xs,ld.Ys,ld.Cx,ld.Cy);
			double n = Call.kakudo_r(ld.Xs,ld.Ys,ld.Xe,ld.Ye,ld.Cx,ld.Cy);
			T2Ddata ps = ClassCad.getRunSt(ld);
			double an = Call.angleCall_R(ps.x,ps.y,ld.Cx,ld.Cy) + (ld.Patern==3 ? n*t : -n*t);
			p.x = ld.Cx + Math.Cos(an)*r;
			p.y = ld.Cy + Math.Sin(an)*r;
			return p;
		}

		/// <summary>
		/// 進行方向の t0 から t1 までの部分 (2 は始終点を逆に保持)
		/// </summary>
		private ListData getRunPiece(ListData ld,double t0,double t1)
		{
			// ld is a copy, so the caller's element is untouched. An end is moved only when the
			// cut is inside the element, so an uncut end keeps its exact coordinates instead of a
			// recomputed one.
			T2Ddata p0 = getRunPoint(ld,t0);
			T2Ddata p1 = getRunPoint(ld,t1);
			if(t0 > 0) ClassCad.setRunSt(ref ld,p0.x,p0.y);
			if(t1 < 1) ClassCad.setRunEd(ref ld,p1.x,p1.y);
			return ld;
		}
		#endregion
	}
}
