/*
 * Maps between CAD and screen coordinates to draw lines, arcs and circles, and builds offset
 * paths. ofsetRenzoku offsets each element by a distance and then joins neighbours either at their
 * intersection or with a corner arc. listDatCut, listDatClossCut and listDatGrp each replace a
 * list with a filtered or rejoined copy, and getRLchk reports the orientation of a path. Run
 * direction comes from getRunSt and getRunEd, which read a Patern 2 arc from its stored end. The
 * trimming helpers move ends through setRunSt and setRunEd, so these arcs stay consistent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using NcLibrary;

namespace RennoRel
{
	/// <summary>
	/// 図形のオフセットと表示
	/// </summary>
	public class ClassCad
	{
		#region 表示
		public static Pen myPen = new Pen(Color.Black);
		/// <summary>
		/// CAD の 1 あたりの画素数
		/// </summary>
		public static float viewScale = 1;
		/// <summary>
		/// CAD 原点の画面座標
		/// </summary>
		public static float viewX = 0,viewY = 0;

		/// <summary>
		/// 画面座標 (x,y) の CAD 座標
		/// </summary>
		public static void getCadZahyou(ref float cx,ref float cy,int x,int y)
		{
			// Inverse of getScreen, with Y flipped because screen Y grows downward: with viewX
			// 100, viewY 200 and scale 2, pixel (120,180) maps to (10,10).
			cx = (x - viewX)/viewScale;
			cy = (viewY - y)/viewScale;
		}

		private static PointF getScreen(double x,double y)
		{
			return new PointF((float)(viewX + x*viewScale),(float)(viewY - y*viewScale));
		}

		public static void subLinePaint(Graphics gr,double xs,double ys,double xe,double ye)
		{
			gr.DrawLine(myPen,getScreen(xs,ys),getScreen(xe,ye));
		}

		/// <summary>
		/// 始点から終点まで反時計回りの円弧
		/// </summary>
		public static void subArcPaint(Graphics gr,CadData cd)
		{
			// The radius is taken from cd.R, while the angles come from the end points. DrawArc
			// measures degrees clockwise on screen, so a CAD arc starting at 0° with a 90° sweep
			// is drawn with -0 and -90.
			PointF c = getScreen(cd.Cx,cd.Cy);
			float r = (float)(cd.R*viewScale);
			double st = Call.angleCall_R(cd.Xs,cd.Ys,cd.Cx,cd.Cy)*180/Math.PI;
			double sw = Call.kakudo_r(cd.Xs,cd.Ys,cd.Xe,cd.Ye,cd.Cx,cd.Cy)*180/Math.PI;
			// Screen Y runs down, so the screen's angles turn the other way.
			gr.DrawArc(myPen,c.X-r,c.Y-r,r*2,r*2,(float)-st,(float)-sw);
		}

		public static void subCirclePaint(Graphics gr,CadData cd)
		{
			PointF c = getScreen(cd.Cx,cd.Cy);
			float r = (float)(cd.R*viewScale);
			gr.DrawEllipse(myPen,c.X-r,c.Y-r,r*2,r*2);
		}
		#endregion

		#region オフセット
		/// <summary>
		/// src から len 離れた図形を dst に追加する (left なら進行方向の左側)。para1 なら外側の角を円弧でつなぐ。
		/// </summary>
		public void ofsetRenzoku(ArrayList src,ref ArrayList dst,double len,bool left,bool para1)
		{
			// Works in three passes: offset every element, join each live element to the next live
			// one, then collapse elements that were trimmed past their own length. org keeps the
			// untrimmed offsets for that last check.
			int n = src.Count;
			ListData[] org = new ListData[n];
			ListData[] off = new ListData[n];
			ListData[] arcs = new ListData[n];
			bool[] arcChk = new bool[n];
			for(int i=0;i<n;i++) {
				org[i] = getOfset((ListData)src[i],len,left);
				off[i] = org[i];
			}
			for(int i=0;i<n;i++) {
				if(!getLive(off[i])) continue;
				// The next live element, past arcs that the offset shrank away; the last joins the
				// first only where src is closed.
				int k = i;
				// Walks forward while consecutive source elements touch. A gap sets k to -1;
				// coming back round to i means a closed path with no other live element. In both
				// cases there is nothing to join.
				do {
					int j = k;
					k = (k+1)%n;
					if(!getTouch((ListData)src[j],(ListData)src[k])) k = -1;
				} while(k >= 0 && k != i && !getLive(off[k]));
				if(k < 0 || k == i) continue;
				arcChk[i] = setJoint(ref off[i],ref off[k],(ListData)src[i],(ListData)src[k],len,left,para1,out arcs[i]);
			}
			for(int i=0;i<n;i++) {
				// An element that its neighbours cut past its own length is left without length.
				if(getLive(off[i]) && getReverse(org[i],off[i])) {
					T2Ddata p = getRunSt(off[i]);
					setRunEd(ref off[i],p.x,p.y);
				}
				// dst is appended to, not cleared, so anything already in it stays in front.
				dst.Add(off[i]);
				if(arcChk[i]) dst.Add(arcs[i]);
			}
		}

		/// <summary>
		/// 長さの無い図形、半径が 0 以下の円弧を削除
		/// </summary>
		public void listDatCut(ref ArrayList list)
		{
			ArrayList tmp = new ArrayList();
			foreach(ListData ld in list) {
				// Both tests use the stored points, so an arc whose stored start and end coincide
				// is removed along with zero-length lines.
				if(Call.chkEps(ld.Xs,ld.Ys,ld.Xe,ld.Ye) || !getLive(ld)) continue;
				tmp.Add(ld);
			}
			list = tmp;
		}

		/// <summary>
		/// src に len より近づく図形を削除
		/// </summary>
		public void listDatClossCut(ArrayList src,ref ArrayList dst,double len)
		{
			ArrayList tmp = new ArrayList();
			foreach(ListData ld in dst) {
				bool near = false;
				foreach(ListData s in src) {
					// The epsNc margin keeps an element that lies exactly len away. With len 2, an
					// element at 1.9995 is kept, but one at 1.998 is dropped.
					if(getDist(ld,s) < len - Call.epsNc) near = true;
				}
				if(!near) tmp.Add(ld);
			}
			dst = tmp;
		}

		/// <summary>
		/// 途切れた所を交点までの延長、切取り、または直線でつなぐ
		/// </summary>
		public void listDatGrp(ref ArrayList list,bool flag)
		{
			// Only consecutive elements are compared, so the last is not joined back to the first.
			// For each gap, the two elements are extended to their intersection nearest the gap's
			// midpoint. If there is none, or if the trim would reverse either element, a line
			// carrying the previous element's Id bridges the gap instead.
			ArrayList tmp = new ArrayList();
			foreach(ListData ld in list) {
				ListData b = ld;
				if(tmp.Count > 0) {
					ListData a = (ListData)tmp[tmp.Count-1];
					T2Ddata pa = getRunEd(a);
					T2Ddata pb = getRunSt(b);
					if(!Call.chkEps(pa.x,pa.y,pb.x,pb.y)) {
						ListData a2 = a;
						ListData b2 = b;
						T2Ddata x;
						bool chk = getCrossNear(a,b,Call.tyuuten(pa.x,pa.y,pb.x,pb.y),out x);
						setRunEd(ref a2,x.x,x.y);
						setRunSt(ref b2,x.x,x.y);
						if(chk && !getReverse(a,a2) && !getReverse(b,b2)) {
							tmp[tmp.Count-1] = a2;
							b = b2;
						}
						else tmp.Add(new ListData(a.Id,1,pa.x,pa.y,pb.x,pb.y,0,0,0));
					}
				}
				tmp.Add(b);
			}
			list = tmp;
		}

		/// <summary>
		/// 終点から始点を直線で閉じた図形が時計回りか
		/// </summary>
		public bool getRLchk(ArrayList list)
		{
			// An empty list counts as not clockwise. The triangle (0,0), (1,0), (0,1) gives chord
			// terms 0, 1 and a closing term of 0, so the area is +1: counter-clockwise, and the
			// result is false.
			if(list.Count < 1) return false;
			// Twice the signed area: chords, plus the segment of each arc.
			double area = 0;
			foreach(ListData ld in list) {
				T2Ddata s = getRunSt(ld);
				T2Ddata e = getRunEd(ld);
				area += s.x*e.y - e.x*s.y;
				if(ld.Patern==2 || ld.Patern==3) {
					double r = getR(ld);
					double n = Call.kakudo_r(ld.Xs,ld.Ys,ld.Xe,ld.Ye,ld.Cx,ld.Cy);
					// Twice the area of a circular segment is r²(n - sin n). A counter-clockwise
					// arc bulges to the left of its chord and adds this amount; a clockwise arc
					// subtracts it.
					double seg = r*r*(n - Math.Sin(n));
					area += ld.Patern==3 ? seg : -seg;
				}
			}
			T2Ddata pe = getRunEd((ListData)list[list.Count-1]);
			T2Ddata ps = getRunSt((ListData)list[0]);
			area += pe.x*ps.y - ps.x*pe.y;
			return area < 0;
		}

		private ListData getOfset(ListData ld,double len,bool left)
		{
			// (-dy, dx)/l is the unit normal on the left. The line (0,0)-(10,0), offset left by 1,
			// becomes (0,1)-(10,1).
			double s = left ? len : -len;
			if(ld.Patern==1) {
				double l = Call.lCall(ld.Xs,ld.Ys,ld.Xe,ld.Ye);
				double nx = -(ld.Ye-ld.Ys)/l*s;
				double ny = (ld.Xe-ld.Xs)/l*s;
				ld.Xs += nx;
				ld.Xe += nx;
				ld.Ys += ny;
				ld.Ye += ny;
				return ld;
			}
			// Pattern 3 runs counter-clockwise, so its left is inside.
			double r = getR(ld);
			// r2 can reach zero or go negative, which scales the end points through the centre. R
			// keeps that sign, and getLive then rejects the arc, even though getR still measures a
			// positive distance.
			double r2 = ld.Patern==3 ? r - s : r + s;
			ld.Xs = ld.Cx + (ld.Xs-ld.Cx)*r2/r;
			ld.Ys = ld.Cy + (ld.Ys-ld.Cy)*r2/r;
			ld.Xe = ld.Cx + (ld.Xe-ld.Cx)*r2/r;
			ld.Ye = ld.Cy + (ld.Ye-ld.Cy)*r2/r;
			ld.R = r2;
			return ld;
		}

		/// <summary>
		/// 隣り合うオフセット図形 a,b をつなぐ。外側の角に円弧を入れる時は true。
		/// </summary>
		private bool setJoint(ref ListData a,ref ListData b,ListData sa,ListData sb,double len,bool left,bool para1,out ListData arc)
		{
			// Compares the source tangents at the shared corner p. For the source lines
			// (0,0)-(10,0) and then (10,0)-(10,10), cross = 1; with a left offset of 1 this is an
			// inner corner, and the offsets are trimmed to (9,1). Outer corners are also trimmed
			// when para1 is off. With para1 on they get an arc of radius len centred on p; for a
			// left offset this arc is stored as Patern 2 so that it runs from a's end to b's
			// start.
			arc = new ListData();
			T2Ddata pa = getRunEd(a);
			T2Ddata pb = getRunSt(b);
			if(Call.chkEps(pa.x,pa.y,pb.x,pb.y)) return false;
			T2Ddata p = getRunEd(sa);
			T2Ddata p2 = getRunSt(sb);
			T2Ddata t1 = getTangent(sa,p.x,p.y);
			T2Ddata t2 = getTangent(sb,p2.x,p2.y);
			double cross = t1.x*t2.y - t1.y*t2.x;
			// Near-parallel tangents (|cross| of 1e-9 or less) count as an outer corner.
			bool inner = Math.Abs(cross) > 1e-9 && (cross > 0) == left;
			T2Ddata x;
			if(getCrossNear(a,b,p,out x) && (inner || !para1)) {
				setRunEd(ref a,x.x,x.y);
				setRunSt(ref b,x.x,x.y);
				return false;
			}
			// An inner corner with no intersection is left open, with no arc.
			if(inner) return false;
			if(left)
				arc = new ListData(a.Id,2,pb.x,pb.y,pa.x,pa.y,p.x,p.y,len);
			else arc = new ListData(a.Id,3,pa.x,pa.y,pb.x,pb.y,p.x,p.y,len);
			return true;
		}

		private static bool getLive(ListData ld)
		{
			// Lines are always live; an arc needs R of at least epsNc.
			return ld.Patern==1 || ld.R >= Call.epsNc;
		}

		private static bool getTouch(ListData a,ListData b)
		{
			T2Ddata pa = getRunEd(a);
			T2Ddata pb = getRunSt(b);
			return Call.chkEps(pa.x,pa.y,pb.x,pb.y);
		}

		/// <summary>
		/// 変更後の c が元の o と逆向きになったか
		/// </summary>
		private static bool getReverse(ListData o,ListData c)
		{
			// A line is reversed when the dot product of its old and new directions is negative.
			// For an arc, both new ends are measured along the original run, so an end that now
			// comes before the start means reversal.
			T2Ddata os = getRunSt(o);
			T2Ddata oe = getRunEd(o);
			T2Ddata cs = getRunSt(c);
			T2Ddata ce = getRunEd(c);
			if(o.Patern==1)
				return (oe.x-os.x)*(ce.x-cs.x) + (oe.y-os.y)*(ce.y-cs.y) < 0;
			double n = Call.kakudo_r(o.Xs,o.Ys,o.Xe,o.Ye,o.Cx,o.Cy);
			return getRunAngle(o,ce,n) < getRunAngle(o,cs,n);
		}

		/// <summary>
		/// o の始点からの進行方向の角度 (o の中央を挟んで -π から π)
		/// </summary>
		private static double getRunAngle(ListData o,T2Ddata p,double n)
		{
			// The angle is centred on the middle of the sweep, so ends pulled slightly past either
			// end still compare correctly. For a counter-clockwise arc from angle 0 with n = π/2,
			// the start maps to -π/4 and the end to π/4.
			T2Ddata os = getRunSt(o);
			double t = Call.angleCall_R(p.x,p.y,o.Cx,o.Cy) - Call.angleCall_R(os.x,os.y,o.Cx,o.Cy);
			if(o.Patern==2) t = -t;
			t = t - n/2;
			return t - Math.Floor((t+Math.PI)/(Math.PI*2))*Math.PI*2;
		}

		/// <summary>
		/// Returns the unit tangent in the run direction; on an arc it is perpendicular to the
		/// radius at (x,y), turned counter-clockwise for pattern 3 and clockwise otherwise.
		/// </summary>
		private static T2Ddata getTangent(ListData ld,double x,double y)
		{
			T2Ddata t = new T2Ddata();
			if(ld.Patern==1) {
				double l = Call.lCall(ld.Xs,ld.Ys,ld.Xe,ld.Ye);
				t.x = (ld.Xe-ld.Xs)/l;
				t.y = (ld.Ye-ld.Ys)/l;
				return t;
			}
			double r = Call.lCall(x,y,ld.Cx,ld.Cy);
			double sg = ld.Patern==3 ? 1 : -1;
			t.x = -(y-ld.Cy)/r*sg;
			t.y = (x-ld.Cx)/r*sg;
			return t;
		}

		private static double getR(ListData ld)
		{
			return Call.lCall(ld.Xs,ld.Ys,ld.Cx,ld.Cy);
		}

		private static T2Ddata getPoint(double x,double y)
		{
			T2Ddata p = new T2Ddata();
			p.x = x;
			p.y = y;
			return p;
		}

		/// <summary>
		/// 直線と円を延長した交点
		/// </summary>
		private static List<T2Ddata> getCross(ListData a,ListData b)
		{
			// All intersections are of the full lines and circles, not of the pieces. Parallel
			// lines, within a tolerance scaled by both lengths, and concentric circles give none.
			// A tangent line or circle gives the same point twice.
			List<T2Ddata> pts = new List<T2Ddata>();
			if(a.Patern==1 && b.Patern==1) {
				double ax = a.Xe-a.Xs,ay = a.Ye-a.Ys,bx = b.Xe-b.Xs,by = b.Ye-b.Ys;
				double det = ax*by - ay*bx;
				if(Math.Abs(det) < 1e-9*Math.Sqrt((ax*ax+ay*ay)*(bx*bx+by*by))) return pts;
				double t = ((b.Xs-a.Xs)*by - (b.Ys-a.Ys)*bx)/det;
				pts.Add(getPoint(a.Xs+ax*t,a.Ys+ay*t));
			}
			else if(a.Patern==1 || b.Patern==1) {
				ListData l = a.Patern==1 ? a : b;
				ListData c = a.Patern==1 ? b : a;
				double len = Call.lCall(l.Xs,l.Ys,l.Xe,l.Ye);
				double dx = (l.Xe-l.Xs)/len,dy = (l.Ye-l.Ys)/len;
				double t = (c.Cx-l.Xs)*dx + (c.Cy-l.Ys)*dy;
				double fx = l.Xs+dx*t,fy = l.Ys+dy*t;
				double r = getR(c);
				double h = r*r - Math.Pow(Call.lCall(fx,fy,c.Cx,c.Cy),2);
				if(h < -1e-9) return pts;
				h = Math.Sqrt(Math.Max(h,0));
				pts.Add(getPoint(fx+dx*h,fy+dy*h));
				pts.Add(getPoint(fx-dx*h,fy-dy*h));
			}
			else {
				double d = Call.lCall(a.Cx,a.Cy,b.Cx,b.Cy);
				if(d < 1e-12) return pts;
				double r1 = getR(a),r2 = getR(b);
				double m = (r1*r1 - r2*r2 + d*d)/(2*d);
				double h = r1*r1 - m*m;
				if(h < -1e-9) return pts;
				h = Math.Sqrt(Math.Max(h,0));
				double ux = (b.Cx-a.Cx)/d,uy = (b.Cy-a.Cy)/d;
				pts.Add(getPoint(a.Cx+ux*m-uy*h,a.Cy+uy*m+ux*h));
				pts.Add(getPoint(a.Cx+ux*m+uy*h,a.Cy+uy*m-ux*h));
			}
			return pts;
		}

		private static bool getCrossNear(ListData a,ListData b,T2Ddata p,out T2Ddata x)
		{
			// When no intersection exists, x stays at p and the method returns false.
			x = p;
			double d = double.MaxValue;
			foreach(T2Ddata q in getCross(a,b)) {
				if(Call.lCall(p.x,p.y,q.x,q.y) < d) {
					d = Call.lCall(p.x,p.y,q.x,q.y);
					x = q;
				}
			}
			return d < double.MaxValue;
		}

		/// <summary>
		/// 円弧の角度の範囲にあるか
		/// </summary>
		internal static bool onArc(ListData ld,double x,double y)
		{
			double n = Call.kakudo_r(ld.Xs,ld.Ys,ld.Xe,ld.Ye,ld.Cx,ld.Cy);
			double t = Call.kakudo_r(ld.Xs,ld.Ys,x,y,ld.Cx,ld.Cy);
			// kakudo_r returns 2π for a point at the stored start, so the second test accepts the
			// start point itself.
			return t <= n + 1e-9 || t >= Math.PI*2 - 1e-9;
		}

		/// <summary>
		/// 延長線上の点が図形の範囲にあるか
		/// </summary>
		private static bool onElement(ListData ld,double x,double y)
		{
			if(ld.Patern != 1) return onArc(ld,x,y);
			double dx = ld.Xe-ld.Xs,dy = ld.Ye-ld.Ys;
			// t is the projection of the point onto the line, as a fraction of the segment, and is
			// allowed a 1e-9 margin at each end.
			double t = ((x-ld.Xs)*dx + (y-ld.Ys)*dy)/(dx*dx+dy*dy);
			return t >= -1e-9 && t <= 1+1e-9;
		}

		private static double getDistPoint(ListData ld,double x,double y)
		{
			if(ld.Patern==1) {
				double dx = ld.Xe-ld.Xs,dy = ld.Ye-ld.Ys;
				double l2 = dx*dx+dy*dy;
				double t = l2 > 0 ? ((x-ld.Xs)*dx + (y-ld.Ys)*dy)/l2 : 0;
				t = Math.Max(0,Math.Min(1,t));
				return Call.lCall(x,y,ld.Xs+dx*t,ld.Ys+dy*t);
			}
			// A point within the arc's sweep is measured radially; any other point is measured to
			// the nearer stored end.
			if(onArc(ld,x,y))
				return Math.Abs(Call.lCall(x,y,ld.Cx,ld.Cy) - getR(ld));
			return Math.Min(Call.lCall(x,y,ld.Xs,ld.Ys),Call.lCall(x,y,ld.Xe,ld.Ye));
		}

		/// <summary>
		/// 2つの図形の最短距離
		/// </summary>
		private static double getDist(ListData a,ListData b)
		{
			// A crossing that lies on both elements gives a distance of 0 directly; otherwise the
			// distance is the smallest of the end-point distances and the normal candidates.
			foreach(T2Ddata p in getCross(a,b)) {
				if(onElement(a,p.x,p.y) && onElement(b,p.x,p.y)) return 0;
			}
			double d = Math.Min(Math.Min(getDistPoint(a,b.Xs,b.Ys),getDistPoint(a,b.Xe,b.Ye)),
				Math.Min(getDistPoint(b,a.Xs,a.Ys),getDistPoint(b,a.Xe,a.Ye)));
			// Inside both, the shortest line is normal to both: it passes through the arc's centre.
			if(a.Patern != 1)
				d = Math.Min(d,getDistNormal(a,b));
			else if(b.Patern != 1)
				d = Math.Min(d,getDistNormal(b,a));
			return d;
		}

		private static double getDistNormal(ListData c,ListData o)
		{
			double d = double.MaxValue;
			double r = getR(c);
			if(o.Patern==1) {
				double dx = o.Xe-o.Xs,dy = o.Ye-o.Ys;
				double t = ((c.Cx-o.Xs)*dx + (c.Cy-o.Ys)*dy)/(dx*dx+dy*dy);
				double qx = o.Xs+dx*t,qy = o.Ys+dy*t;
				if(t >= 0 && t <= 1 && onArc(c,qx,qy))
					d = Math.Abs(Call.lCall(qx,qy,c.Cx,c.Cy) - r);
				return d;
			}
			// On two circles, the normal points lie on the line through both centres; each pair of
			// points, one on either side of its centre, counts only when both points lie on their
			// arcs.
			double l = Call.lCall(c.Cx,c.Cy,o.Cx,o.Cy);
			if(l < 1e-12) return d;
			double ux = (o.Cx-c.Cx)/l,uy = (o.Cy-c.Cy)/l;
			double r2 = getR(o);
			for(int i=-1;i<=1;i+=2) {
				for(int j=-1;j<=1;j+=2) {
					double px = c.Cx+ux*r*i,py = c.Cy+uy*r*i;
					double qx = o.Cx+ux*r2*j,qy = o.Cy+uy*r2*j;
					if(onArc(c,px,py) && onArc(o,qx,qy))
						d = Math.Min(d,Call.lCall(px,py,qx,qy));
				}
			}
			return d;
		}

		/// <summary>
		/// 進行方向の始点 (2 は終点側に保持)
		/// </summary>
		internal static T2Ddata getRunSt(ListData ld)
		{
			// Patern 2 keeps the same stored points as its counter-clockwise twin, so its run
			// starts at the stored end.
			if(ld.Patern==2) return getPoint(ld.Xe,ld.Ye);
			return getPoint(ld.Xs,ld.Ys);
		}

		internal static T2Ddata getRunEd(ListData ld)
		{
			if(ld.Patern==2) return getPoint(ld.Xs,ld.Ys);
			return getPoint(ld.Xe,ld.Ye);
		}

		internal static void setRunSt(ref ListData ld,double x,double y)
		{
			if(ld.Patern==2) {
				ld.Xe = x;
				ld.Ye = y;
			}
			else {
				ld.Xs = x;
				ld.Ys = y;
			}
		}

		internal static void setRunEd(ref ListData ld,double x,double y)
		{
			if(ld.Patern==2) {
				ld.Xs = x;
				ld.Ys = y;
			}
			else {
				ld.Xe = x;
				ld.Ye = y;
			}
		}
		#endregion
	}
}
