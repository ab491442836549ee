/*
 * Turns the shape data of one machining step into lathe NC blocks, in five forms: level passes
 * over a range, repeated offset passes, a single offset pass, a groove cut as two walls, or the
 * path as drawn. Each public method first calls setTopData, which loads the step's parameters from
 * Cam.CamList into the fields that every later helper reads. It then gathers the step's elements
 * and marker points from Cam.CamDat by ID1. It sets backMode from the Y signs of the shape, builds
 * the path (offsets through ClassCad, lead moves, LatheTNr shifts) and hands it to listToNcOutPut.
 * That method dispatches by Patern to NcOutPut1 and NcOutPut2. Drawing x is written as the Z word
 * and drawing y as the X word, mirrored when backMode is false.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using NcLibrary;

namespace RennoRel
{
	public class CamSubL
	{
		/// <summary>
		/// One Cam instance carries the output calls (NcOutStr, tool change, coolant, pass
		/// building) and the Z/X word formatting used by setXpos and setYpos; Cam's static members
		/// hold the modal state these helpers share.
		/// </summary>
		Cam cam = new Cam();
		/// <summary>
		/// xAp and yAp hold the approach point taken from the step's marker element (pattern 22, or
		/// 23 in subMizo); paths start from it and several return to it.
		/// </summary>
		private double xAp;
		private double yAp;
		/// <summary>
		/// feed1 is used for shape elements of patterns 1–3, feed2 for the pattern 4 entry cut and
		/// feed3 for patterns 9 and 10, as listToNcOutPut shows; setTopData replaces the defaults.
		/// </summary>
		private float feed1 = 100,feed2 = 100,feed3 = 100;
		/// <summary>
		/// Lead lengths for setAprLineSt and setAprLineEnd; zero or below adds no lead.
		/// </summary>
		private float aprIn = 0,aprOut = 0;
		/// <summary>
		/// siage is the distance used for offsets; setTopData drops ofsetFlag 2 and 3 to 1 when it
		/// would offset by nothing.
		/// </summary>
		private float siage = 0;
		/// <summary>
		/// araPit is the step between passes. subAra1 negates this field when passes run downward,
		/// which lasts only until the next setTopData reload. In subMizo a zero value selects one
		/// out-and-back run per wall.
		/// </summary>
		private float araPit = 0;
		/// <summary>
		/// Number of passes in subAra2; the first pass is offset by araPit*(araCount-1).
		/// </summary>
		private int araCount = 1;
		/// <summary>
		/// ofsetFlag selects the path source: 1 uses the shape as drawn, 2 offsets it by siage, 3
		/// offsets it by siage plus Lathe.LatheTNr and then shifts it with listToOfset.
		/// </summary>
		private byte ofsetFlag = 0;
		/// <summary>
		/// When nonzero, the five-argument NcOutPut1 prefixes G40, G41 or G42; subMizo overwrites
		/// it with 1 or 2 to pick the side for each wall.
		/// </summary>
		private byte hoseiFlag = 0;
		/// <summary>
		/// Tool-change strings given to cam.atcOutPutLathe at the start of a step (atcEnd by
		/// reference, so that call can change it) and to cam.atcEndOutPut at the end.
		/// </summary>
		private string atcSt = "",atcEnd = "";
		private bool allAtcStartChk = false;
		private bool allAtcEndChk = false;
		private string memo1Str = "";
		/// <summary>
		/// cool1 to cool3 go to cam.coolOutPut; para1 goes to every ofsetRenzoku call; para2 set to
		/// true suppresses the starting tool change.
		/// </summary>
		private bool cool1 = false,cool2 = false,cool3 = false;
		private bool para1 = false,para2 = false,para3 = false,para4 = false;
		/// <summary>
		/// Tool number written before the second groove wall when subMizo cuts with compensation.
		/// </summary>
		private string mizoTool2 = "";
		/// <summary>
		/// Set per step from the Y signs of the shape. When false, setYpos and setFormat negate the
		/// y side and setG0123 may swap G02 and G03, so the whole program is mirrored.
		/// </summary>
		private bool backMode = true;

		/// <summary>
		/// Returns the point where traversal of the element begins. Pattern 2 elements (and 5 and
		/// 7) run from (Xe, Ye) to (Xs, Ys), as listToNcOutPut shows for pattern 2, so their end
		/// point is taken; other patterns start at (Xs, Ys).
		/// </summary>
		private T2Ddata getDataStPoint(ListData ld)
		{
			T2Ddata pnt = new T2Ddata();
			if(ld.Patern==2||ld.Patern==5||ld.Patern==7) {
				pnt.x = ld.Xe;
				pnt.y = ld.Ye;
			}
			else {
				pnt.x = ld.Xs;
				pnt.y = ld.Ys;
			}
			return pnt;
		}

		/// <summary>
		/// Modal G word: an empty string when G equals Cam.G00Modal, otherwise G is recorded and
		/// returned as "G2" style when Cam.Para4 is set, or "G02" style when it is not. The value
		/// recorded is the one before the swap, so repeated calls with the same input stay silent.
		/// Example: G 2, backMode false, Cam.LatheNotArc true and Cam.Para4 false give "G03".
		/// </summary>
		private string setG0123(byte G)
		{
			if(Cam.G00Modal != G) {
				Cam.G00Modal = G;
				// Negating y in setYpos reverses the turning sense of an arc, so 2 and 3 change
				// places here.
				if(!backMode&&Cam.LatheNotArc) {
					if(G == 2)
						G = 3;
					else if(G == 3)
						G = 2;
				}
				if(Cam.Para4)
					return "G" + Convert.ToString(G);
				else return "G0" + Convert.ToString(G);
			}
			else return "";
		}

		/// <summary>
		/// Drawing x becomes the Z word; drawing y becomes the X word in setYpos.
		/// </summary>
		private string setXpos(double x)
		{
			return cam.setZpos(x);
		}

		private string setYpos(double y)
		{
			// Example: y 10 with backMode false and Cam.Para16 set reaches cam.setXpos as -20.
			if(!backMode) y = -y;
			if(Cam.Para16) y *= 2;
			return cam.setXpos(y);
		}

		private string setFormat(double value,bool cFlag)
		{
			if(!backMode&&cFlag) value = -value;
			return Cam.setFormat(value);
		}

		/// <summary>
		/// The X word is placed before the Z word. Callers treat an empty combined string as no
		/// block to write.
		/// </summary>
		private string setZXstring(double x,double y)
		{
			string zpos = setXpos(x);
			string xpos = setYpos(y);
			return xpos + zpos;
		}

		private void NcOutPut1(byte G,double x,double y,float feed)
		{
			string NcWrk;
			NcWrk = setZXstring(x,y);
			NcWrk += Cam.setFormatF(feed);
			// setG0123 is only evaluated when a block is written, so a skipped block leaves
			// Cam.G00Modal unchanged and the next written block still carries its G word.
			if(NcWrk != "") cam.NcOutStr(setG0123(G) + NcWrk);
		}

		/// <summary>
		/// hosei 0, 1 and 2 give G40, G41 and G42, but only while hoseiFlag is nonzero; any other
		/// hosei gives no prefix. listToNcOutPut passes hoseiFlag for pattern 4 and 0 for patterns
		/// 9 and 10.
		/// </summary>
		private void NcOutPut1(byte hosei,byte G,double x,double y,float feed)
		{
			string hoseiStr = "";
			string NcWrk;
			if(hoseiFlag==0)
				hoseiStr = "";
			else if(hosei==0)
				hoseiStr = "G40";
			else if(hosei==1)
				hoseiStr = "G41";
			else if(hosei==2)
				hoseiStr = "G42";
			NcWrk = setZXstring(x,y);
			NcWrk += Cam.setFormatF(feed);
			if(NcWrk != "") cam.NcOutStr(hoseiStr + setG0123(G) + NcWrk);
		}

		/// <summary>
		/// Writes an arc from (xs, ys) to (xe, ye) about (cx, cy). When the start-to-centre length
		/// from Call.lCall is under Cam.chkMaxR it becomes one G02/G03 block; otherwise it is
		/// replaced by G01 chords. The start point is not written; the previous block must end
		/// there.
		/// </summary>
		private void NcOutPut2(byte G,double xs,double ys,double xe,double ye,double cx,double cy,float feed)
		{
			string NcWrk;
			double r,n,drr,drr3,tmpNmr,tmpNcx,tmpNcy;
			int kensuu,i;
			// Start and end closer than Call.epsNc write nothing, not even a full circle.
			if(Call.lCall(xs,ys,xe,ye)<Call.epsNc) return;
			NcWrk = "";
			if(Call.lCall(xs,ys,cx,cy) < Cam.chkMaxR) {
				if(Cam.IJKModeSet) {
					NcWrk = setZXstring(xe,ye);
					if(!Call.chkEps(xs,cx))
						NcWrk += "K" + setFormat(cx - xs,false);
					if(!Call.chkEps(ys,cy))
						NcWrk += "I" + setFormat(cy - ys,true);
				}
				else {
					if(!Call.chkEps(xs,ys,xe,ye)) {
						r = Call.lCall(cx,cy,xe,ye);
						n = Call.kakudo_r(xs,ys,xe,ye,cx,cy);
						// The radius word turns negative when the sweep n from Call.kakudo_r is
						// below π for G2 or above π for G3, with 0.0001 rad of slack at π.
						// Example: r 5, G 2 and n 1.0 give R-5.
						if((n+0.0001<Math.PI&&G==2)||(n-0.0001>Math.PI&&G==3)) r = -r;
						NcWrk = setZXstring(xe,ye);
						// Cam.seigyo 1 writes the radius under the L address instead of R.
						if(NcWrk != "" && Cam.seigyo==1)
							NcWrk += "L" + Cam.setFormat(r);
						else if(NcWrk != "")
							NcWrk += "R" + Cam.setFormat(r);
					}
				}
				if(NcWrk != "") {
					cam.NcOutStr(setG0123(G) + NcWrk + Cam.setFormatF(feed));
				}
			}
			else {
				// Chord splitting: drr = 5*Call.epsNc and the step angle drr3 = acos((r-drr)/r).
				// Example: r 1000 and drr 0.005 give drr3 = acos(0.999995), about 0.00316 rad.
				drr = Call.epsNc * 5;
				r = Call.lCall(xs,ys,cx,cy);
				n = r - drr;
				drr3 = Math.Acos(n/r);
				// Angle of the start seen from the centre, as the cx + cos(...)*r points below
				// confirm.
				tmpNmr = Call.angleCall_R(xs,ys,cx,cy);
				// G3 raises the angle from the start through kensuu = floor(sweep/drr3) points;
				// the G2 branch measures the sweep from end to start and lowers the angle. Only
				// the first chord carries the F word.
				if(G==3) {
					n = Call.kakudo_r(xs,ys,xe,ye,cx,cy);
					kensuu = (int)(n/drr3);
					for(i=1;i<=kensuu;i++) {
						tmpNcx = cx+Math.Cos(tmpNmr+drr3*i)*r;
						tmpNcy = cy+Math.Sin(tmpNmr+drr3*i)*r;
						if(i==1) {
							cam.NcOutStr(setG0123(1) + setZXstring(tmpNcx,tmpNcy) + Cam.setFormatF(feed));
						}
						else cam.NcOutStr(setG0123(1) + setZXstring(tmpNcx,tmpNcy));
					}
				}
				else {
					n = Call.kakudo_r(xe,ye,xs,ys,cx,cy);
					kensuu = (int)(n/drr3);
					for(i=1;i<=kensuu;i++) {
						tmpNcx = cx+Math.Cos(tmpNmr-drr3*i)*r;
						tmpNcy = cy+Math.Sin(tmpNmr-drr3*i)*r;
						if(i==1) {
							cam.NcOutStr(setG0123(1) + setZXstring(tmpNcx,tmpNcy) + Cam.setFormatF(feed));
						}
						else cam.NcOutStr(setG0123(1) + setZXstring(tmpNcx,tmpNcy));
					}
				}
				// The floor in kensuu leaves a remainder under drr3, so a last G01 reaches the
				// exact end.
				NcWrk = setZXstring(xe,ye);
				if(NcWrk != "") cam.NcOutStr(setG0123(1) + NcWrk);
			}
		}

		/// <summary>
		/// Prepends the lead-in to the path. A first line is lengthened along its own direction by
		/// aprIn. A first arc gets a tangent line of length aprIn added before it. A final move of
		/// type patern from (x, y) to the resulting start is then inserted at index 0.
		/// </summary>
		private void setAprLineSt(ref ArrayList listline,byte patern,double x,double y)
		{
			// Index 0 is read, so listline must hold an element; every caller returns on an empty
			// list before this.
			ListData tmpLd = (ListData)listline[0];
			double chokkaku;
			if(aprIn > 0) {
				if(tmpLd.Patern==1) {
					chokkaku = Call.angleCall_R(tmpLd.Xs,tmpLd.Ys,tmpLd.Xe,tmpLd.Ye);
					tmpLd.Xs = tmpLd.Xs + Math.Cos(chokkaku)*aprIn;
					tmpLd.Ys = tmpLd.Ys + Math.Sin(chokkaku)*aprIn;
					listline[0] = tmpLd;
				}
				else if(tmpLd.Patern==3) {
					// For a pattern 3 arc the tangent at its start is the centre-to-start angle
					// minus π/2; the new line ends at that start and begins aprIn back along the
					// tangent.
					chokkaku = Call.angleCall_R(tmpLd.Xs,tmpLd.Ys,tmpLd.Cx,tmpLd.Cy) - Math.PI/2.0;
					tmpLd.Xe = tmpLd.Xs;tmpLd.Ye = tmpLd.Ys;
					tmpLd.Xs = tmpLd.Xs + Math.Cos(chokkaku)*aprIn;
					tmpLd.Ys = tmpLd.Ys + Math.Sin(chokkaku)*aprIn;
					tmpLd.Patern = 1;
					tmpLd.R = 0;
					listline.Insert(0,tmpLd);
				}
				else if(tmpLd.Patern==2) {
					// A pattern 2 arc begins at (Xe, Ye), so the tangent is taken there with plus
					// π/2 instead.
					chokkaku = Call.angleCall_R(tmpLd.Xe,tmpLd.Ye,tmpLd.Cx,tmpLd.Cy) + Math.PI/2.0;
					tmpLd.Xs = tmpLd.Xe + Math.Cos(chokkaku)*aprIn;
					tmpLd.Ys = tmpLd.Ye + Math.Sin(chokkaku)*aprIn;
					tmpLd.Patern = 1;
					tmpLd.R = 0;
					listline.Insert(0,tmpLd);
				}
			}
			// tmpLd is the element just changed or inserted, so the move ends at the lead start; a
			// pattern 2 element is still pattern 2 here only when aprIn is zero or below, and then
			// its traversal start (Xe, Ye) is used.
			if(tmpLd.Patern==2)
				listline.Insert(0,new ListData(0,patern,x,y,tmpLd.Xe,tmpLd.Ye,0,0,0));
			else listline.Insert(0,new ListData(0,patern,x,y,tmpLd.Xs,tmpLd.Ys,0,0,0));
		}

		/// <summary>
		/// Mirror of setAprLineSt at the path end: it adds a lead-out of length aprOut and then a
		/// move of type patern to (x, y). It can be called twice in a row, and each call continues
		/// from the last element added.
		/// </summary>
		private void setAprLineEnd(ref ArrayList listline,byte patern,double x,double y)
		{
			ListData tmpLd = (ListData)listline[listline.Count-1];
			double chokkaku;
			if(aprOut > 0) {
				if(tmpLd.Patern==1) {
					// Angle of the end seen from the start, so the end moves aprOut further along
					// the line.
					chokkaku = Call.angleCall_R(tmpLd.Xe,tmpLd.Ye,tmpLd.Xs,tmpLd.Ys);
					tmpLd.Xe = tmpLd.Xe + Math.Cos(chokkaku)*aprOut;
					tmpLd.Ye = tmpLd.Ye + Math.Sin(chokkaku)*aprOut;
					listline[listline.Count-1] = tmpLd;
				}
				else if(tmpLd.Patern==3) {
					// The tangent at a pattern 3 end is the centre-to-end angle plus π/2; pattern
					// 2 ends at (Xs, Ys) and uses minus π/2.
					chokkaku = Call.angleCall_R(tmpLd.Xe,tmpLd.Ye,tmpLd.Cx,tmpLd.Cy) + Math.PI/2.0;
					tmpLd.Xs = tmpLd.Xe;tmpLd.Ys = tmpLd.Ye;
					tmpLd.Xe = tmpLd.Xe + Math.Cos(chokkaku)*aprOut;
					tmpLd.Ye = tmpLd.Ye + Math.Sin(chokkaku)*aprOut;
					tmpLd.Patern = 1;
					tmpLd.R = 0;
					listline.Add(tmpLd);
				}
				else if(tmpLd.Patern==2) {
					chokkaku = Call.angleCall_R(tmpLd.Xs,tmpLd.Ys,tmpLd.Cx,tmpLd.Cy) - Math.PI/2.0;
					tmpLd.Xe = tmpLd.Xs + Math.Cos(chokkaku)*aprOut;
					tmpLd.Ye = tmpLd.Ys + Math.Sin(chokkaku)*aprOut;
					tmpLd.Patern = 1;
					tmpLd.R = 0;
					listline.Add(tmpLd);
				}
			}
			// When the last element is a pattern 9 or 0 move from an earlier call, no lead branch
			// applies and only a move from its end is added. Example: in subAra2 the second call
			// adds a rapid from (cx2, cy2) to (cx3, cy3).
			if(tmpLd.Patern==2)
				listline.Add(new ListData(0,patern,tmpLd.Xs,tmpLd.Ys,x,y,0,0,0));
			else listline.Add(new ListData(0,patern,tmpLd.Xe,tmpLd.Ye,x,y,0,0,0));
		}

		/// <summary>
		/// Reads 35 consecutive entries of Cam.CamList from index st in fixed order (34 values and
		/// one skipped entry), so the order must match how the list was filled. Besides these
		/// fields it sets the Lathe tool data, ClassApl.LatheTNo and Cam.SModal, and resets
		/// Cam.FModal to 1. Convert throws on text that does not parse.
		/// </summary>
		private void setTopData(ref int st,out uint koutei,out int var)
		{
			Cam.FModal = 1;
			koutei = Convert.ToUInt32(Cam.CamList[st++]);
			var = Convert.ToInt32(Cam.CamList[st++]);
			ClassApl.LatheTNo = Cam.CamList[st++];
			Lathe.LatheTHpoint = Convert.ToInt32(Cam.CamList[st++]);
			Lathe.LatheTNr = Convert.ToSingle(Cam.CamList[st++]);
			Lathe.LatheTPatrn = Convert.ToByte(Cam.CamList[st++]);
			Lathe.LatheTWidth = Convert.ToSingle(Cam.CamList[st++]);
			Lathe.LatheHoukou = Convert.ToByte(Cam.CamList[st++]);
			Lathe.LatheTName = Cam.CamList[st++];
			Lathe.LatheTColor = Convert.ToByte(Cam.CamList[st++]);
			Cam.SModal = Convert.ToInt32(Cam.CamList[st++]);
			feed1 = Convert.ToSingle(Cam.CamList[st++]);
			feed2 = Convert.ToSingle(Cam.CamList[st++]);
			feed3 = Convert.ToSingle(Cam.CamList[st++]);
			aprIn = Convert.ToSingle(Cam.CamList[st++]);
			aprOut = Convert.ToSingle(Cam.CamList[st++]);
			siage = Convert.ToSingle(Cam.CamList[st++]);
			araPit = Convert.ToSingle(Cam.CamList[st++]);
			araCount = Convert.ToInt32(Cam.CamList[st++]);
			ofsetFlag = Convert.ToByte(Cam.CamList[st++]);
			hoseiFlag = Convert.ToByte(Cam.CamList[st++]);
			atcSt = Cam.CamList[st++];
			atcEnd = Cam.CamList[st++];
			allAtcStartChk = Convert.ToBoolean(Cam.CamList[st++]);
			allAtcEndChk = Convert.ToBoolean(Cam.CamList[st++]);

			memo1Str = Cam.CamList[st++];

			cool1 = Convert.ToBoolean(Cam.CamList[st++]);
			cool2 = Convert.ToBoolean(Cam.CamList[st++]);
			cool3 = Convert.ToBoolean(Cam.CamList[st++]);

			para1 = Convert.ToBoolean(Cam.CamList[st++]);
			para2 = Convert.ToBoolean(Cam.CamList[st++]);
			para3 = Convert.ToBoolean(Cam.CamList[st++]);
			para4 = Convert.ToBoolean(Cam.CamList[st++]);

			mizoTool2 = Cam.CamList[st++];
			st += 1;
			// Offset modes that would offset by nothing fall back to mode 1. Example: ofsetFlag 3
			// with LatheTNr 0 and siage 0 becomes 1; ofsetFlag 3 with LatheTNr 0.4 stays 3.
			if(ofsetFlag==3 && Lathe.LatheTNr <= 0 && siage <= 0)
				ofsetFlag = 1;
			else if(ofsetFlag==2 && siage <= 0)
				ofsetFlag = 1;
			// Mode 3 already moves the path by LatheTNr through listToOfset, so no compensation
			// codes are written for it.
			if(ofsetFlag==3)
				hoseiFlag = 0;
		}

		/// <summary>
		/// Shifts every element by Lathe.LatheTNr according to Lathe.LatheTHpoint: 1 gives (+x,
		/// +y), 2 (−x, +y), 3 (−x, −y), 4 (+x, −y), 5 +x, 6 +y, 7 −x, 8 −y; any other value leaves
		/// the list unchanged. Arc centres move with the ends and R is kept.
		/// </summary>
		private void listToOfset(ref ArrayList list)
		{
			ListData ld;
			for(int i=0;i<list.Count;i++) {
				ld = (ListData)list[i];
				if(Lathe.LatheTHpoint == 2 || Lathe.LatheTHpoint == 7 || Lathe.LatheTHpoint == 3) {
					ld.Xs = ld.Xs - Lathe.LatheTNr;
					ld.Xe = ld.Xe - Lathe.LatheTNr;
					if(ld.Patern==2 || ld.Patern==3)
						ld.Cx = ld.Cx - Lathe.LatheTNr;
				}
				else if(Lathe.LatheTHpoint == 1 || Lathe.LatheTHpoint == 5 || Lathe.LatheTHpoint == 4) {
					ld.Xs = ld.Xs + Lathe.LatheTNr;
					ld.Xe = ld.Xe + Lathe.LatheTNr;
					if(ld.Patern==2 || ld.Patern==3)
						ld.Cx = ld.Cx + Lathe.LatheTNr;
				}
				if(Lathe.LatheTHpoint == 1 || Lathe.LatheTHpoint == 6 || Lathe.LatheTHpoint == 2) {
					ld.Ys = ld.Ys + Lathe.LatheTNr;
					ld.Ye = ld.Ye + Lathe.LatheTNr;
					if(ld.Patern==2 || ld.Patern==3)
						ld.Cy = ld.Cy + Lathe.LatheTNr;
				}
				else if(Lathe.LatheTHpoint == 3 || Lathe.LatheTHpoint == 8 || Lathe.LatheTHpoint == 4) {
					ld.Ys = ld.Ys - Lathe.LatheTNr;
					ld.Ye = ld.Ye - Lathe.LatheTNr;
					if(ld.Patern==2 || ld.Patern==3)
						ld.Cy = ld.Cy - Lathe.LatheTNr;
				}
				list[i] = ld;
			}
		}

		/// <summary>
		/// Dispatches by Patern: 0 rapid, 1 line at feed1, 2 and 3 arcs at feed1, 4 line at feed2
		/// with compensation from hoseiFlag, 9 line at feed3 with G40, 10 rapid with G40; other
		/// patterns are skipped. Only end points are written, so consecutive elements must join.
		/// </summary>
		private void listToNcOutPut(ArrayList list)
		{
			for(int i=0;i<list.Count;i++) {
				ListData ld = (ListData)list[i];
				if(ld.Patern==0) {
					NcOutPut1(0,ld.Xe,ld.Ye,0);
				}
				else if(ld.Patern==1) {
					NcOutPut1(1,ld.Xe,ld.Ye,feed1);
				}
				else if(ld.Patern==2) {
					// Pattern 2 is passed with its end as start and its start as end, so it is cut
					// from (Xe, Ye) to (Xs, Ys) as G02.
					NcOutPut2(2,ld.Xe,ld.Ye,ld.Xs,ld.Ys,ld.Cx,ld.Cy,feed1);
				}
				else if(ld.Patern==3) {
					NcOutPut2(3,ld.Xs,ld.Ys,ld.Xe,ld.Ye,ld.Cx,ld.Cy,feed1);
				}
				else if(ld.Patern==4) {
					NcOutPut1(hoseiFlag,1,ld.Xe,ld.Ye,feed2);
				}
				else if(ld.Patern==9) {
					NcOutPut1(0,1,ld.Xe,ld.Ye,feed3);
				}
				else if(ld.Patern==10) {
					NcOutPut1(0,0,ld.Xe,ld.Ye,feed3);
				}
			}
		}

		/// <summary>
		/// Level passes: the shape, offset when asked, is cut by passes built by
		/// cam.subMENSAKU_Sub4 one pitch apart between the shape's upper and lower bounds, between
		/// an approach rapid and a return rapid.
		/// </summary>
		public void subAra1(int st)
		{
			Cam.fmMsg.labelCamMsg.Text = "第" + Convert.ToString(Cam.KouteiNo) + "工程（荒取り加工(範囲)の出力計算）";
			// DoEvents lets the form repaint the step message before the calculation.
			Application.DoEvents();
			CamData cd;
			ArrayList templist = new ArrayList();
			ArrayList resultList = new ArrayList();
			ArrayList[] listArray = new ArrayList[1];
			listArray[0] = new ArrayList();
			double cx1=0,cy1=0,cx2=0,cy2=0;
			double cx3=0,cy3=0;
			uint koutei;
			int var;
			int plusCnt=0;
			setTopData(ref st,out koutei,out var);

			ListData ld = new ListData();
			for(int i=0;i<Cam.CamDat.Count;i++) {
				cd = (CamData)Cam.CamDat[i];
				// Markers of this step (ID1 equal to koutei) carry their point in Cx, Cy: 22 is
				// the approach point, 23 and 24 the ends of the two lead-out moves in the other
				// methods; pattern 1 to 3 elements form the shape.
				if(cd.ID1==koutei && cd.Patern==21) {
					cx1 = cd.Cx; cy1 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==22) {
					xAp = cd.Cx; yAp = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==23) {
					cx2 = cd.Cx; cy2 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==24) {
					cx3 = cd.Cx; cy3 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern > 0 && cd.Patern < 4) {
					ld.Id = cd.ID2;
					ld.Patern = cd.Patern;
					ld.Xs = cd.Xs;
					ld.Xe = cd.Xe;
					ld.Ys = cd.Ys;
					ld.Ye = cd.Ye;
					ld.Cx = cd.Cx;
					ld.Cy = cd.Cy;
					ld.R = cd.R;
					// Elements go to templist when an offset path will be built from them, and
					// straight to resultList otherwise.
					if(ofsetFlag==3 || (ofsetFlag==2 && siage != 0))
						templist.Add(ld);
					else resultList.Add(ld);
					// plusCnt counts elements wholly above y = 0 minus those wholly below; one
					// touching or crossing zero counts for neither. Example: three above and one
					// below give 2 and backMode true; equal counts give false.
					if(ld.Ys < 0 && ld.Ye < 0) plusCnt--;
					else if(ld.Ys > 0 && ld.Ye > 0) plusCnt++;
				}
			}
			//マイナスの座標に存在する図形を先にトレースさせる為。
			if(plusCnt > 0) backMode = true;
			else backMode = false;
			// Tool pattern 1 flips both the cut direction check and the offset side below.
			bool upCutChk = false;
			if(Lathe.LatheTPatrn == 1)
				upCutChk = true;
			ClassCad cad = new ClassCad();
			if(ofsetFlag==3 || (ofsetFlag==2 && siage != 0)) {
				// An offset is only tried with at least two elements; fewer end the step with
				// nothing written.
				if(templist.Count < 2) return;//戻しの図形が無い。
				bool rlchk = cad.getRLchk(templist);
				// The list is reversed with Cam.setRootNot exactly when (rlchk != upCutChk) equals
				// backMode, so the direction follows both the side of the shape and the tool
				// pattern.
				if(backMode&&((rlchk&&!upCutChk)||(!rlchk&&upCutChk)))
					Cam.setRootNot(ref templist,true);
				else if(!backMode&&((rlchk&&upCutChk)||(!rlchk&&!upCutChk)))
					Cam.setRootNot(ref templist,true);//切削方向の不一致チェック
				double ofsetLen = siage;
				if(ofsetFlag==3)
					ofsetLen = ofsetLen + Lathe.LatheTNr;
				resultList.Clear();
				// The side flag is true when backMode and upCutChk differ. The offset is then
				// trimmed, trimmed against the drawn shape at ofsetLen, and grouped when more than
				// one element remains.
				if(backMode&&!upCutChk || !backMode && upCutChk)
					cad.ofsetRenzoku(templist,ref resultList,ofsetLen,true,para1);
				else cad.ofsetRenzoku(templist,ref resultList,ofsetLen,false,para1);
				cad.listDatCut(ref resultList);
				cad.listDatClossCut(templist,ref resultList,ofsetLen);
				if(resultList.Count > 1)
					cad.listDatGrp(ref resultList,false);
			}
			else {
				bool rlchk = cad.getRLchk(resultList);
				if(backMode&&((rlchk&&!upCutChk)||(!rlchk&&upCutChk)))
					Cam.setRootNot(ref resultList,true);
				else if(!backMode&&((rlchk&&upCutChk)||(!rlchk&&!upCutChk)))
					Cam.setRootNot(ref resultList,true);//切削方向の不一致チェック
			}
			if(resultList.Count < 1) return;
			// Count records each element's position; listArray[0] is the input of subMENSAKU_Sub4.
			for(int i=0;i<resultList.Count;i++) {
				ld = (ListData)resultList[i];
				ld.Count = i;
				listArray[0].Add(ld);
			}

			//ワークの上下左右限界を取得
			double rightend = -9000000;//X
			// The extremes start at ±9000000 so the first coordinate replaces them.
			double upend = -9000000;//Y
			double leftend = 9000000;//X
			double downend = 9000000;//Y
			// Bounds of the path. For arcs, chokkn (start seen from centre) and kaku (sweep, taken
			// as rising in angle) show which of the points at 0, π/2, π and 3π/2 lie on the arc.
			// When chokkn+kaku passes 2π the arc crosses 0 (Cx+R) and any quarter after chokkn;
			// the sweep is then cut to the part beyond 0 and checked again from 0. Example: chokkn
			// 5.5 and kaku 1.5 give 7.0 > 2π, so Cx+R counts and kaku becomes 0.717 from 0, short
			// of π/2.
			foreach(ListData ld3 in resultList) {
				if(ld3.Patern==2 || ld3.Patern==3) {
					double chokkn = Call.angleCall_R(ld3.Xs,ld3.Ys,ld3.Cx,ld3.Cy);
					double kaku = Call.kakudo_r(ld3.Xs,ld3.Ys,ld3.Xe,ld3.Ye,ld3.Cx,ld3.Cy);
					if(chokkn+kaku > Math.PI*2) {
						if(rightend < ld3.Cx+ld3.R) rightend = ld3.Cx+ld3.R;
						if(chokkn < Math.PI/2.0 && upend < ld3.Cy+ld3.R) upend = ld3.Cy+ld3.R;
						if(chokkn < Math.PI && leftend > ld3.Cx-ld3.R) leftend = ld3.Cx-ld3.R;
						if(chokkn < Math.PI*3/2 && downend > ld3.Cy-ld3.R) downend = ld3.Cy-ld3.R;
						kaku = kaku - (Math.PI*2-chokkn);
						chokkn = 0;
					}
					if(chokkn < Math.PI/2.0 && chokkn+kaku > Math.PI/2.0 && upend < ld3.Cy+ld3.R) upend = ld3.Cy+ld3.R;
					if(chokkn < Math.PI && chokkn+kaku > Math.PI && leftend > ld3.Cx-ld3.R) leftend = ld3.Cx-ld3.R;
					if(chokkn < Math.PI*3/2 && chokkn+kaku > Math.PI*3/2 && downend > ld3.Cy-ld3.R) downend = ld3.Cy-ld3.R;
				}
				// End points count for lines and arcs alike.
				if(rightend < ld3.Xs) rightend = ld3.Xs;
				if(leftend > ld3.Xs) leftend = ld3.Xs;
				if(rightend < ld3.Xe) rightend = ld3.Xe;
				if(leftend > ld3.Xe) leftend = ld3.Xe;
				if(upend < ld3.Ys) upend = ld3.Ys;
				if(downend > ld3.Ys) downend = ld3.Ys;
				if(upend < ld3.Ye) upend = ld3.Ye;
				if(downend > ld3.Ye) downend = ld3.Ye;
			}

			// Number of levels is the height over the pitch, floored, plus one. Example: upend 30,
			// downend 5 and araPit 2 give (int)12.5 + 1 = 13.
			int kensuu = (int)((upend-downend)/araPit) + 1;
			double tmpYst;
			// When backMode and tool pattern 1 differ, passes start at the upper bound and step
			// down with a negated pitch; otherwise they start at the lower bound and step up. cy3
			// is reused for the far bound, replacing the marker 24 value.
			if((backMode&&Lathe.LatheTPatrn != 1)||(!backMode&&Lathe.LatheTPatrn == 1)) {
				tmpYst = upend;
				cy3 = downend;
				araPit = -araPit;
			}
			else {
				tmpYst = downend;
				cy3 = upend;
			}
			//使用する荒取りの図形を作る
			resultList = cam.subMENSAKU_Sub4(listArray,0,tmpYst,cy3,araPit,kensuu);
			// Tool change and coolant come before the approach rapid.
			if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
			cam.coolOutPut(cool1,cool2,cool3,false);
			NcOutPut1(0,xAp,yAp,0);

			// The shift is applied to the finished passes, so the levels are computed on the
			// unshifted path.
			if(ofsetFlag==3)
				listToOfset(ref resultList);
			// The first element becomes pattern 4 so the entry cut carries feed2 and the
			// compensation code.
			if(hoseiFlag > 0) {
				ld = (ListData)resultList[0];
				ld.Patern = 4;
				resultList[0] = ld;//補正がある場合、最初の切込みのG00変更
			}
			listToNcOutPut(resultList);

			// Return rapid to the approach point with G40 when compensation is on.
			NcOutPut1(0,0,xAp,yAp,0);
			cam.atcEndOutPut(atcEnd);
		}

		/// <summary>
		/// Repeated offset passes: araCount passes over the shape, each offset by a distance that
		/// shrinks by araPit per pass, each with its own approach rapid, lead-in and two lead-out
		/// moves.
		/// </summary>
		public void subAra2(int st)
		{
			Cam.fmMsg.labelCamMsg.Text = "第" + Convert.ToString(Cam.KouteiNo) + "工程（荒取り加工(倣い)の出力計算）";
			Application.DoEvents();
			CamData cd;
			ArrayList templist = new ArrayList();
			ArrayList resultList = new ArrayList();
			double cx1=0,cy1=0,cx2=0,cy2=0;
			double cx3=0,cy3=0;
			uint koutei;
			int var;
			int plusCnt=0;
			setTopData(ref st,out koutei,out var);
			ListData ld = new ListData();
			for(int i=0;i<Cam.CamDat.Count;i++) {
				cd = (CamData)Cam.CamDat[i];
				if(cd.ID1==koutei && cd.Patern==21) {
					cx1 = cd.Cx; cy1 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==22) {
					xAp = cd.Cx; yAp = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==23) {
					cx2 = cd.Cx; cy2 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==24) {
					cx3 = cd.Cx; cy3 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern > 0 && cd.Patern < 4) {
					ld.Id = cd.ID2;
					ld.Patern = cd.Patern;
					ld.Xs = cd.Xs;
					ld.Xe = cd.Xe;
					ld.Ys = cd.Ys;
					ld.Ye = cd.Ye;
					ld.Cx = cd.Cx;
					ld.Cy = cd.Cy;
					ld.R = cd.R;
					// Every element goes to templist, since each pass is built anew from it.
					templist.Add(ld);
					if(ld.Ys < 0 && ld.Ye < 0) plusCnt--;
					else if(ld.Ys > 0 && ld.Ye > 0) plusCnt++;
				}
			}
			//マイナスの座標に存在する図形を先にトレースさせる為。
			if(plusCnt > 0) backMode = true;
			else backMode = false;

			if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
			cam.coolOutPut(cool1,cool2,cool3,false);
			ClassCad cad = new ClassCad();
			// Example: araPit 1, araCount 3, siage 0.2 and ofsetFlag 2 give offsets 2.2, 1.2 and
			// 0.2; with ofsetFlag 1 siage is zeroed, giving 2, then 1, then the drawn shape.
			double ofsetLen = araPit*(araCount - 1);
			if(ofsetFlag==1)//繰り返し以外なら仕上げ代は最初からオフセットに反映させない
				siage = 0;
			bool upCutChk;
			for(int j=0;j<araCount;j++) {
				NcOutPut1(0,xAp,yAp,0);
				// The direction is judged from the first element and the marker 21 point.
				upCutChk = Cam.getUpCutChk((ListData)templist[0],cx1,cy1);
				double siageLen = siage + ofsetLen;
				if(ofsetFlag==3)
					siageLen = siageLen + Lathe.LatheTNr;
				resultList.Clear();
				// With ofsetFlag 1 the last pass copies the drawn elements instead of offsetting
				// by zero.
				if(ofsetFlag==1 && j==araCount-1) {//荒取り繰り返しが無い時はオフセット図形を使用しない
					for(int i=0;i<templist.Count;i++) {
						resultList.Add(templist[i]);
					}
				}
				else {
						cad.ofsetRenzoku(templist,ref resultList,siageLen,upCutChk,para1);
						cad.listDatCut(ref resultList);
						cad.listDatClossCut(templist,ref resultList,siageLen);
					if(resultList.Count > 1)
						cad.listDatGrp(ref resultList,false);
				}
				if(resultList.Count < 1) return;
				// Lead-in from the approach point as pattern 4, then a pattern 9 move to the
				// marker 23 point and a rapid to the marker 24 point.
				setAprLineSt(ref resultList,4,xAp,yAp);
				setAprLineEnd(ref resultList,9,cx2,cy2);
				setAprLineEnd(ref resultList,0,cx3,cy3);
				if(ofsetFlag==3)
					listToOfset(ref resultList);
				listToNcOutPut(resultList);
				// Only ofsetLen steps down; siage is kept for every pass.
				ofsetLen = ofsetLen - araPit;
			}
			cam.atcEndOutPut(atcEnd);
		}

		/// <summary>
		/// Single offset pass: the shape is offset when ofsetFlag is 3, or 2 with nonzero siage,
		/// and cut once with the same lead-in and lead-outs as subAra2.
		/// </summary>
		public void subSiage(int st)
		{
			Cam.fmMsg.labelCamMsg.Text = "第" + Convert.ToString(Cam.KouteiNo) + "工程（仕上げ加工の出力計算）";
			Application.DoEvents();
			CamData cd;
			ArrayList templist = new ArrayList();
			ArrayList resultList = new ArrayList();
			double cx1=0,cy1=0,cx2=0,cy2=0;
			double cx3=0,cy3=0;
			uint koutei;
			int var;
			int plusCnt=0;
			setTopData(ref st,out koutei,out var);

			for(int i=0;i<Cam.CamDat.Count;i++) {
				cd = (CamData)Cam.CamDat[i];
				if(cd.ID1==koutei && cd.Patern==21) {
					cx1 = cd.Cx; cy1 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==22) {
					xAp = cd.Cx; yAp = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==23) {
					cx2 = cd.Cx; cy2 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==24) {
					cx3 = cd.Cx; cy3 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern > 0 && cd.Patern < 4) {
					ListData ld = new ListData();
					ld.Id = cd.ID2;
					ld.Patern = cd.Patern;
					ld.Xs = cd.Xs;
					ld.Xe = cd.Xe;
					ld.Ys = cd.Ys;
					ld.Ye = cd.Ye;
					ld.Cx = cd.Cx;
					ld.Cy = cd.Cy;
					ld.R = cd.R;
					if(ofsetFlag==3 || (ofsetFlag==2 && siage != 0))
						templist.Add(ld);
					else resultList.Add(ld);
					if(ld.Ys < 0 && ld.Ye < 0) plusCnt--;
					else if(ld.Ys > 0 && ld.Ye > 0) plusCnt++;
				}
			}

			//マイナスの座標に存在する図形を先にトレースさせる為。
			if(plusCnt > 0) backMode = true;
			else backMode = false;

			if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
			cam.coolOutPut(cool1,cool2,cool3,false);
			// The approach rapid is written before the offset is built and before the empty check
			// below.
			NcOutPut1(0,xAp,yAp,0);

			ClassCad cad = new ClassCad();
			if(ofsetFlag==3 || (ofsetFlag==2 && siage != 0)) {
				bool upCutChk = Cam.getUpCutChk((ListData)templist[0],cx1,cy1);
				// The offset distance is siage, plus LatheTNr in mode 3.
				double siageLen = siage;
				if(ofsetFlag==3)
					siageLen = siageLen + Lathe.LatheTNr;
				resultList.Clear();
				cad.ofsetRenzoku(templist,ref resultList,siageLen,upCutChk,para1);
				cad.listDatCut(ref resultList);
				cad.listDatClossCut(templist,ref resultList,siageLen);
				if(resultList.Count > 1)
					cad.listDatGrp(ref resultList,false);
			}
			if(resultList.Count < 1) return;
			setAprLineSt(ref resultList,4,xAp,yAp);
			setAprLineEnd(ref resultList,9,cx2,cy2);
			setAprLineEnd(ref resultList,0,cx3,cy3);
			if(ofsetFlag==3)
				listToOfset(ref resultList);
			listToNcOutPut(resultList);

			cam.atcEndOutPut(atcEnd);
		}

		/// <summary>
		/// Groove: the shape is split at its first flat element into two walls. Each wall is moved
		/// by the tool width, and offset when asked. The walls are then cut one after the other,
		/// either in one run each (araPit 0) or in bands one pitch apart.
		/// </summary>
		public void subMizo(int st)
		{
			Cam.fmMsg.labelCamMsg.Text = "第" + Convert.ToString(Cam.KouteiNo) + "工程（溝入れ加工の出力計算）";
			Application.DoEvents();
			CamData cd;
			ArrayList tlist = new ArrayList();
			ArrayList tlist1 = new ArrayList();
			ArrayList tlist2 = new ArrayList();
			ArrayList resultList1 = new ArrayList();
			ArrayList resultList2 = new ArrayList();
			double cx1=0,cy1=0,cx2=0,cy2=0;
			uint koutei;
			int var;
			int plusCnt=0;
			setTopData(ref st,out koutei,out var);

			for(int i=0;i<Cam.CamDat.Count;i++) {
				cd = (CamData)Cam.CamDat[i];
				// Marker 23 gives both the approach point and cx1, cy1; marker 24 gives the final
				// rapid target.
				if(cd.ID1==koutei && cd.Patern==23) {
					xAp = cd.Cx; yAp = cd.Cy;
					cx1 = cd.Cx; cy1 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern==24) {
					cx2 = cd.Cx; cy2 = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern > 0 && cd.Patern < 4) {
					ListData ld = new ListData();
					ld.Id = cd.ID2;
					ld.Patern = cd.Patern;
					ld.Xs = cd.Xs;
					ld.Xe = cd.Xe;
					ld.Ys = cd.Ys;
					ld.Ye = cd.Ye;
					ld.Cx = cd.Cx;
					ld.Cy = cd.Cy;
					ld.R = cd.R;
					tlist.Add(ld);
					if(ld.Ys < 0 && ld.Ye < 0) plusCnt--;
					else if(ld.Ys > 0 && ld.Ye > 0) plusCnt++;
				}
			}
			if(tlist.Count < 1) return;
			if(plusCnt > 0) backMode = true;
			else backMode = false;
			// LatheHoukou other than 2 treats an element with equal Y at both ends as the flat
			// one; 2 uses equal X, with the axes exchanged throughout.
			if(Lathe.LatheHoukou != 2) {
				bool chk = false;
				for(int i=0;i<tlist.Count;i++) {
					ListData ld = (ListData)tlist[i];
					// Elements before the first flat one go to wall A (tlist1). The flat one is
					// split at its midpoint between the two walls. Everything after it goes to
					// wall B (tlist2).
					if(!(Call.chkEps(ld.Ys,ld.Ye) || chk)) {
						tlist1.Add(ld);
						continue;
					}
					if(!chk && Call.chkEps(ld.Ys,ld.Ye)) {
						chk = true;
						ListData ld1 = (ListData)tlist[i];
						if(ld.Patern==1) {//直線の場合
							// Without compensation the split point moves half the tool width along
							// x by LatheTHpoint: plus for 1 and 4, minus for 2 and 3. Example:
							// midpoint x 10, width 3 and point 2 give 8.5.
							T2Ddata tempPoint = Call.tyuuten(ld.Xs,ld.Ys,ld.Xe,ld.Ye);
							if(hoseiFlag == 0) {
								if(Lathe.LatheTHpoint == 1 || Lathe.LatheTHpoint == 4) {
									tempPoint.x = tempPoint.x + Lathe.LatheTWidth/2.0f;//座標移動1
								}
								else if(Lathe.LatheTHpoint == 2 || Lathe.LatheTHpoint == 3) {
									tempPoint.x = tempPoint.x - Lathe.LatheTWidth/2.0f;
								}
							}
							ld.Xe = tempPoint.x;
							ld.Ye = tempPoint.y;
							tlist1.Add(ld);
							ld1.Xs = tempPoint.x;
							ld1.Ys = tempPoint.y;
							tlist2.Add(ld1);
						}
						else if(ld.Patern==3 || ld.Patern==2) {
							// A flat element that is an arc adds a message to Cam.camMsg and ends
							// the step with nothing written.
							Cam.camMsg = Cam.camMsg + "第" + Cam.KouteiNo + 
								"工程(溝入れ加工)で底辺図形が円弧です。底辺図形は刃幅以上の直線を使用してください。\n";
							return;
						}
					}
					else tlist2.Add(ld);
				}
				// Without a flat element wall B stays empty, which gives this message and ends the
				// step.
				if(tlist1.Count < 1 || tlist2.Count < 1) {
					Cam.camMsg = Cam.camMsg + "第" + Cam.KouteiNo + 
						"工程(溝入れ加工)で底辺図形が存在しません。刃幅以上の底辺図形を直線で指定してください。\n";
					return;
				}
				//↑の処理 = 図形の方向の統一
				Cam.setRootNot(ref tlist2,false);//図形の方向を裏向きに統一
				bool h7kuridasi = true;
				T2Ddata td1 = getDataStPoint((ListData)tlist1[0]);
				T2Ddata td2 = getDataStPoint((ListData)tlist2[0]);
				// h7kuridasi is false when wall A starts at smaller x than wall B; it sets the
				// sign of the width shifts and, with compensation, the side code of each wall.
				if(td1.x < td2.x) h7kuridasi = false;
				// The midpoint of the two wall starts is the reference point given to
				// Cam.getUpCutChk in subMizoSetLine_X.
				double pointMidleX = (td1.x + td2.x) / 2.0;
				double pointMidleY = (td1.y + td2.y) / 2.0;
				double wid1x = 0;
				double wid1y = 0;
				// Width split between the walls: half each with compensation or LatheTHpoint 0, 6
				// or 8, all on wall B for 1 and 4, all on wall A for 2 and 3. Example: width 4,
				// point 2 and h7kuridasi false give (4, 0), swapped to (0, 4) and negated to (0,
				// −4).
				if(hoseiFlag>0 || Lathe.LatheTHpoint==0 || Lathe.LatheTHpoint==6 || Lathe.LatheTHpoint==8) {
					wid1x = Lathe.LatheTWidth/2.0f;
					wid1y = Lathe.LatheTWidth/2.0f;
				}
				else if(Lathe.LatheTHpoint == 1 || Lathe.LatheTHpoint == 4) {
					wid1x = 0;
					wid1y = Lathe.LatheTWidth;
				}
				else if(Lathe.LatheTHpoint == 2 || Lathe.LatheTHpoint == 3) {
					wid1x = Lathe.LatheTWidth;
					wid1y = 0;
				}
				if(!h7kuridasi) {
					Call.swapDouble(ref wid1x,ref wid1y);
					wid1x = -wid1x;
					wid1y = -wid1y;
				}
				subMizoSetLine_X(tlist1,tlist2,ref resultList1,ref resultList2,wid1x,wid1y,pointMidleX,pointMidleY);
				// In mode 3, Lathe.LatheTHpoint is rewritten so listToOfset shifts the two walls
				// toward opposite sides; setTopData reloads it for the next step.
				if(ofsetFlag==3) {
					if(backMode) {
						if(td1.x > td2.x)
							Lathe.LatheTHpoint = 4;
						else Lathe.LatheTHpoint = 3;
						listToOfset(ref resultList1);
						if(td1.x > td2.x)
							Lathe.LatheTHpoint = 3;
						else Lathe.LatheTHpoint = 4;
						listToOfset(ref resultList2);
					}
					else {
						if(td1.x > td2.x)
							Lathe.LatheTHpoint = 1;
						else Lathe.LatheTHpoint = 2;
						listToOfset(ref resultList1);
						if(td1.x > td2.x)
							Lathe.LatheTHpoint = 2;
						else Lathe.LatheTHpoint = 1;
						listToOfset(ref resultList2);
					}
				}
				if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
				cam.coolOutPut(cool1,cool2,cool3,false);
				NcOutPut1(0,xAp,yAp,0);
				// One run per wall: lead-in from the approach point, the wall, then a pattern 9
				// move back to the approach point.
				if(araPit == 0) {//ピッチ欄が 0 = 往復での加工でない（一旦、加工終点に戻って、再度左右の戻しで着工点に戻る）
					//加工開始点設定
					setAprLineSt(ref resultList1,4,xAp,yAp);
					ListData tmpMizoLd1 = (ListData)resultList1[resultList1.Count-1];
					resultList1.Add(new ListData(0,9,tmpMizoLd1.Xe,tmpMizoLd1.Ye,xAp,yAp,0,0,0));
					//加工開始点設定
					setAprLineSt(ref resultList2,4,xAp,yAp);
					ListData tmpMizoLd2 = (ListData)resultList2[resultList2.Count-1];
					resultList2.Add(new ListData(0,9,tmpMizoLd2.Xe,tmpMizoLd2.Ye,xAp,yAp,0,0,0));
					if(hoseiFlag==0) {
						listToNcOutPut(resultList1);
						listToNcOutPut(resultList2);
					}
					else {
						// With compensation each wall has its own tool, LatheTNo for wall A and
						// mizoTool2 for wall B, and the opposite side code. Example: backMode
						// true, h7kuridasi true and LatheHoukou 1 give G42 (hoseiFlag 2) for wall
						// A and G41 for wall B.
						cam.NcOutStr("T" + ClassApl.LatheTNo);
						if((backMode&&h7kuridasi&&Lathe.LatheHoukou==1) || (backMode&&!h7kuridasi&&Lathe.LatheHoukou==0))
							hoseiFlag = 2;
						else if((!backMode&&h7kuridasi&&Lathe.LatheHoukou==0) || (!backMode&&!h7kuridasi&&Lathe.LatheHoukou==1))
							hoseiFlag = 2;
						else hoseiFlag = 1;
						listToNcOutPut(resultList1);
						cam.NcOutStr("T" + mizoTool2);
						if(hoseiFlag==1)
							hoseiFlag = 2;
						else hoseiFlag = 1;
						listToNcOutPut(resultList2);
					}
				}
				else {
					//仕上げ図形を繰り返しに変換する際の場合分けが面倒な為以下の処理を追加
					ListData tm3 = (ListData)resultList1[resultList1.Count-1];
					// (xKr3, yKr3) is the end of wall A's last element; yKr4 is the Y where wall
					// A's traversal begins (Ye for pattern 2).
					double xKr3 = tm3.Xe;double yKr3 = tm3.Ye;
					tm3 = (ListData)resultList1[0];
					double yKr4 = tm3.Ys;
					if(tm3.Patern==2) yKr4 = tm3.Ye;
					ArrayList retList1 = new ArrayList();
					ArrayList retList3 = new ArrayList();
					double tmpYst1 = yKr4;
					// With backMode false the pitch is negated, so yKr4 moves toward yKr3 in both
					// mirror states.
					if(!backMode) araPit = -araPit;
					yKr4 = yKr4 - araPit;
					bool zikenchk = false;
					double tmpX2,tmpY2;
					// Each round cuts the band from yKr4+araPit to yKr4 on wall A with
					// cam.subMENSAKU_Sub5X. It adds a line to x = xKr3 and a feed3 move back. It
					// repeats the band on wall B with the opposite flag, then moves yKr4 one pitch
					// on. Example with backMode true: start Y 20, pitch 2 and yKr3 15 give bands
					// 20–18 and 18–16, then yKr4 14 ends the loop.
					do {
						retList3 = cam.subMENSAKU_Sub5X(resultList1,yKr4+araPit,yKr4,xKr3,tmpYst1,h7kuridasi);
						for(int i=0;i<retList3.Count;i++)
							retList1.Add(retList3[i]);
						// The traversal end of the last returned element (Xs, Ys for pattern 2) is
						// where the next move starts.
						tm3 = (ListData)retList3[retList3.Count-1];
						if(tm3.Patern==2) {
							tmpX2 = tm3.Xs;
							tmpY2 = tm3.Ys;
						}
						else {
							tmpX2 = tm3.Xe;
							tmpY2 = tm3.Ye;
						}
						retList1.Add(new ListData(0,1,tmpX2,tmpY2,xKr3,tmpY2,0,0,0));
						retList1.Add(new ListData(0,9,tmpX2,tmpY2,xKr3,tmpYst1,0,0,0));
						retList3 = cam.subMENSAKU_Sub5X(resultList2,yKr4+araPit,yKr4,xKr3,tmpYst1,!h7kuridasi);
						for(int i=0;i<retList3.Count;i++)
							retList1.Add(retList3[i]);
						if(tm3.Patern==2) {
							tmpX2 = tm3.Xs;
							tmpY2 = tm3.Ys;
						}
						else {
							tmpX2 = tm3.Xe;
							tmpY2 = tm3.Ye;
						}
						retList1.Add(new ListData(0,1,tmpX2,tmpY2,xKr3,tmpY2,0,0,0));
						yKr4 = yKr4 - araPit;
						tmpYst1 = tmpY2;
						if((backMode&&yKr3>=yKr4)||(!backMode&&yKr3<=yKr4))
							zikenchk = true;
					} while(!zikenchk);
					//加工開始点設定
					retList1.Add(new ListData(0,9,tmpX2,tmpY2,xKr3,yAp,0,0,0));
					// The list ends with a pattern 9 move to x = xKr3 at the approach Y.
					listToNcOutPut(retList1);
				}
			}
			else {
				// Same as the branch above with x and y exchanged: the flat element has equal X,
				// LatheTHpoint 3 and 2 move the split point half the width along y, and the side
				// code depends only on backMode.
				bool chk = false;
				for(int i=0;i<tlist.Count;i++) {
					ListData ld = (ListData)tlist[i];
					if(!(Call.chkEps(ld.Xs,ld.Xe) || chk)) {
						tlist1.Add(ld);
						continue;
					}
					if(!chk && Call.chkEps(ld.Xs,ld.Xe)) {
						chk = true;
						ListData ld1 = (ListData)tlist[i];
						if(ld.Patern==1) {//直線の場合
							T2Ddata tempPoint = Call.tyuuten(ld.Xs,ld.Ys,ld.Xe,ld.Ye);
							if(hoseiFlag == 0) {
								if(Lathe.LatheTHpoint == 3) {
									tempPoint.y = tempPoint.y + Lathe.LatheTWidth/2.0f;//座標移動1
								}
								else if(Lathe.LatheTHpoint == 2) {
									tempPoint.y = tempPoint.y - Lathe.LatheTWidth/2.0f;
								}
							}
							ld.Xe = tempPoint.x;
							ld.Ye = tempPoint.y;
							tlist1.Add(ld);
							ld1.Xs = tempPoint.x;
							ld1.Ys = tempPoint.y;
							tlist2.Add(ld1);
						}
						else if(ld.Patern==3 || ld.Patern==2) {
							Cam.camMsg = Cam.camMsg + "第" + Cam.KouteiNo + 
								"工程(溝入れ加工)で底辺図形が円弧です。底辺図形は刃幅以上の直線を使用してください。\n";
							return;
						}
					}
					else tlist2.Add(ld);
				}
				if(tlist1.Count < 1 || tlist2.Count < 1) {
					Cam.camMsg = Cam.camMsg + "第" + Cam.KouteiNo + 
						"工程(溝入れ加工)で底辺図形が存在しません。刃幅以上の底辺図形を直線で指定してください。\n";
					return;
				}
				//↑の処理 = 図形の方向の統一
				Cam.setRootNot(ref tlist2,false);//図形の方向を裏向きに統一
				bool v7kuridasi = true;
				T2Ddata td1 = getDataStPoint((ListData)tlist1[0]);
				T2Ddata td2 = getDataStPoint((ListData)tlist2[0]);
				if(td1.y < td2.y) v7kuridasi = false;
				double pointMidleX = (td1.x + td2.x) / 2.0;
				double pointMidleY = (td1.y + td2.y) / 2.0;
				double wid1x = 0;
				double wid1y = 0;
				if(hoseiFlag>0 || Lathe.LatheTHpoint==0 || Lathe.LatheTHpoint==7 || Lathe.LatheTHpoint==5) {
					wid1x = Lathe.LatheTWidth/2.0f;
					wid1y = Lathe.LatheTWidth/2.0f;
				}
				else if(Lathe.LatheTHpoint == 2) {
					wid1x = 0;
					wid1y = Lathe.LatheTWidth;
				}
				else if(Lathe.LatheTHpoint == 3) {
					wid1x = Lathe.LatheTWidth;
					wid1y = 0;
				}
				if(!v7kuridasi) {
					Call.swapDouble(ref wid1x,ref wid1y);
					wid1x = -wid1x;
					wid1y = -wid1y;
				}
				subMizoSetLine_Y(tlist1,tlist2,ref resultList1,ref resultList2,wid1x,wid1y,pointMidleX,pointMidleY);
				if(ofsetFlag==3) {
					if(td1.y > td2.y)
						Lathe.LatheTHpoint = 2;
					else Lathe.LatheTHpoint = 3;
					listToOfset(ref resultList1);
					if(td1.y > td2.y)
						Lathe.LatheTHpoint = 3;
					else Lathe.LatheTHpoint = 2;
					listToOfset(ref resultList2);
				}
				if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
				cam.coolOutPut(cool1,cool2,cool3,false);
				NcOutPut1(0,xAp,yAp,0);
				if(araPit == 0) {
					//加工開始点設定
					setAprLineSt(ref resultList1,4,xAp,yAp);
					ListData tmpMizoLd1 = (ListData)resultList1[resultList1.Count-1];
					resultList1.Add(new ListData(0,9,tmpMizoLd1.Xe,tmpMizoLd1.Ye,xAp,yAp,0,0,0));
					//加工開始点設定
					setAprLineSt(ref resultList2,4,xAp,yAp);
					ListData tmpMizoLd2 = (ListData)resultList2[resultList2.Count-1];
					resultList2.Add(new ListData(0,9,tmpMizoLd2.Xe,tmpMizoLd2.Ye,xAp,yAp,0,0,0));
					if(hoseiFlag==0) {
						listToNcOutPut(resultList1);
						listToNcOutPut(resultList2);
					}
					else {
						cam.NcOutStr("T" + ClassApl.LatheTNo);
						if(backMode)
							hoseiFlag = 2;
						else hoseiFlag = 1;
						listToNcOutPut(resultList1);
						cam.NcOutStr("T" + mizoTool2);
						if(hoseiFlag==1)
							hoseiFlag = 2;
						else hoseiFlag = 1;
						listToNcOutPut(resultList2);
					}
				}
				else {
					//仕上げ図形を繰り返しに変換する際の場合分けが面倒な為以下の処理を追加
					ListData tm3 = (ListData)resultList1[resultList1.Count-1];
					double xKr3 = tm3.Xe;double yKr3 = tm3.Ye;
					tm3 = (ListData)resultList1[0];
					double xKr4 = tm3.Xs;
					if(tm3.Patern==2) xKr4 = tm3.Xe;
					ArrayList retList1 = new ArrayList();
					ArrayList retList3 = new ArrayList();
					double tmpXst1 = xKr4;
					// Bands step along x with araPit keeping its sign, and the loop runs while
					// xKr3 < xKr4.
					xKr4 = xKr4 - araPit;
					double tmpX2,tmpY2;
					do {
						retList3 = cam.subMENSAKU_Sub5Y(resultList1,xKr4+araPit,xKr4,tmpXst1,yKr3,v7kuridasi);
						for(int i=0;i<retList3.Count;i++)
							retList1.Add(retList3[i]);
						tm3 = (ListData)retList3[retList3.Count-1];
						if(tm3.Patern==2) {
							tmpX2 = tm3.Xs;
							tmpY2 = tm3.Ys;
						}
						else {
							tmpX2 = tm3.Xe;
							tmpY2 = tm3.Ye;
						}
						retList1.Add(new ListData(0,1,tmpX2,tmpY2,tmpX2,yKr3,0,0,0));
						retList1.Add(new ListData(0,9,tmpX2,tmpY2,tmpXst1,yKr3,0,0,0));
						retList3 = cam.subMENSAKU_Sub5Y(resultList2,xKr4+araPit,xKr4,tmpXst1,yKr3,!v7kuridasi);
						for(int i=0;i<retList3.Count;i++)
							retList1.Add(retList3[i]);
						if(tm3.Patern==2) {
							tmpX2 = tm3.Xs;
							tmpY2 = tm3.Ys;
						}
						else {
							tmpX2 = tm3.Xe;
							tmpY2 = tm3.Ye;
						}
						retList1.Add(new ListData(0,1,tmpX2,tmpY2,tmpX2,yKr3,0,0,0));
						xKr4 = xKr4 - araPit;
						tmpXst1 = tmpX2;
					} while(xKr3<xKr4);
					//加工開始点設定
					retList1.Add(new ListData(0,9,tmpX2,tmpY2,tmpXst1,yAp,0,0,0));
					listToNcOutPut(retList1);
				}
			}
			// Final rapid to the marker 24 point before the end tool output.
			NcOutPut1(0,cx2,cy2,0);
			cam.atcEndOutPut(atcEnd);
		}

		/// <summary>
		/// Builds the paths of both walls (line2A from line1A, line2B from line1B). Without
		/// compensation, starts and every end but the last move along x, by −width1 on wall A and
		/// +width2 on wall B; each wall's last end keeps its place apart from a LatheTNr correction
		/// in mode 3. With compensation only that last end moves, by the width brought LatheTNr
		/// closer to zero.
		/// </summary>
		private void subMizoSetLine_X(ArrayList line1A,ArrayList line1B,ref ArrayList line2A,ref ArrayList line2B,
			double width1,double width2,double ofsetX,double ofsetY)
		{
			ListData ld = new ListData();
			ClassCad cad = new ClassCad();
			// Each wall is offset by siage (plus LatheTNr in mode 3), with its own direction
			// judged from the midpoint (ofsetX, ofsetY), then trimmed and grouped; an empty result
			// on either wall returns with no width shift.
			if(ofsetFlag==3 || ofsetFlag==2) {
				double ofsetLen = siage;
				if(ofsetFlag==3)
					ofsetLen = ofsetLen + Lathe.LatheTNr;
				line2A.Clear();
				bool upCutChk = Cam.getUpCutChk((ListData)line1A[0],ofsetX,ofsetY);
				cad.ofsetRenzoku(line1A,ref line2A,ofsetLen,upCutChk,para1);
				cad.listDatCut(ref line2A);
				cad.listDatClossCut(line1A,ref line2A,ofsetLen);
				if(line2A.Count > 1)
					cad.listDatGrp(ref line2A,false);

				line2B.Clear();
				upCutChk = Cam.getUpCutChk((ListData)line1B[0],ofsetX,ofsetY);
				cad.ofsetRenzoku(line1B,ref line2B,ofsetLen,upCutChk,para1);
				cad.listDatCut(ref line2B);
				cad.listDatClossCut(line1B,ref line2B,ofsetLen);
				if(line2B.Count > 1)
					cad.listDatGrp(ref line2B,false);

				if(line2A.Count < 1 || line2B.Count < 1) return;
				if(hoseiFlag==0) {
					double fukkasAPosi = 0;
					double fukkasBPosi = 0;
					// In mode 3 the last end of each wall moves by LatheTNr against the sign of
					// its width. Example: width1 2 and LatheTNr 0.4 give fukkasAPosi −0.4, so wall
					// A's last Xe moves by −0.4.
					if(ofsetFlag==3) {
						fukkasAPosi = Lathe.LatheTNr;
						fukkasBPosi = Lathe.LatheTNr;
						if(width1>0)
							fukkasAPosi = -fukkasAPosi;
						if(width2>0)
							fukkasBPosi = -fukkasBPosi;
					}
					for(int i=0;i<line2A.Count;i++) {
						ld = (ListData)line2A[i];
						ld.Xs = ld.Xs - width1;
						if(i<line2A.Count-1)
							ld.Xe = ld.Xe - width1;
						else ld.Xe = ld.Xe + fukkasAPosi;
						line2A[i] = ld;
					}
					for(int i=0;i<line2B.Count;i++) {
						ld = (ListData)line2B[i];
						ld.Xs = ld.Xs + width2;
						if(i<line2B.Count-1)
							ld.Xe = ld.Xe + width2;
						else ld.Xe = ld.Xe - fukkasBPosi;
						line2B[i] = ld;
					}
				}
				else {
					// Example: width1 2 and LatheTNr 0.4 give w1 1.6; width1 −2 gives −1.6.
					double w1 = width1;
					double w2 = width2;
					if(w1<0) w1 = w1 + Lathe.LatheTNr;
					else w1 = w1 - Lathe.LatheTNr;
					if(w2<0) w2 = w2 + Lathe.LatheTNr;
					else w2 = w2 - Lathe.LatheTNr;
					ld = (ListData)line2A[line2A.Count-1];
					ld.Xe = ld.Xe + w1;
					line2A[line2A.Count-1] = ld;
					ld = (ListData)line2B[line2B.Count-1];
					ld.Xe = ld.Xe - w2;
					line2B[line2B.Count-1] = ld;
				}
			}
			else  {
				// Without offset the drawn elements are copied into the output lists with the same
				// shifts, and the last end gets no correction.
				if(hoseiFlag==0) {
					for(int i=0;i<line1A.Count;i++) {
						ld = (ListData)line1A[i];
						ld.Xs = ld.Xs - width1;
						if(i<line1A.Count-1)
							ld.Xe = ld.Xe - width1;
						line2A.Add(ld);
					}
					for(int i=0;i<line1B.Count;i++) {
						ld = (ListData)line1B[i];
						ld.Xs = ld.Xs + width2;
						if(i<line1B.Count-1)
							ld.Xe = ld.Xe + width2;
						line2B.Add(ld);
					}
				}
				else {
					double w1 = width1;
					double w2 = width2;
					if(w1<0) w1 = w1 + Lathe.LatheTNr;
					else w1 = w1 - Lathe.LatheTNr;
					if(w2<0) w2 = w2 + Lathe.LatheTNr;
					else w2 = w2 - Lathe.LatheTNr;
					for(int i=0;i<line1A.Count;i++) {
						ld = (ListData)line1A[i];
						if(i==line1A.Count-1)
							ld.Xe = ld.Xe + w1;
						line2A.Add(ld);
					}
					for(int i=0;i<line1B.Count;i++) {
						ld = (ListData)line1B[i];
						if(i==line1B.Count-1)
							ld.Xe = ld.Xe - w2;
						line2B.Add(ld);
					}
				}
			}
		}

		/// <summary>
		/// Same as subMizoSetLine_X, with every shift applied to the Y coordinates.
		/// </summary>
		private void subMizoSetLine_Y(ArrayList line1A,ArrayList line1B,ref ArrayList line2A,ref ArrayList line2B,
			double width1,double width2,double ofsetX,double ofsetY)
		{
			ListData ld = new ListData();
			ClassCad cad = new ClassCad();
			if(ofsetFlag==3 || ofsetFlag==2) {
				double ofsetLen = siage;
				if(ofsetFlag==3)
					ofsetLen = ofsetLen + Lathe.LatheTNr;
				line2A.Clear();
				bool upCutChk = Cam.getUpCutChk((ListData)line1A[0],ofsetX,ofsetY);
				cad.ofsetRenzoku(line1A,ref line2A,ofsetLen,upCutChk,para1);
				cad.listDatCut(ref line2A);
				cad.listDatClossCut(line1A,ref line2A,ofsetLen);
				if(line2A.Count > 1)
					cad.listDatGrp(ref line2A,false);

				line2B.Clear();
				upCutChk = Cam.getUpCutChk((ListData)line1B[0],ofsetX,ofsetY);
				cad.ofsetRenzoku(line1B,ref line2B,ofsetLen,upCutChk,para1);
				cad.listDatCut(ref line2B);
				cad.listDatClossCut(line1B,ref line2B,ofsetLen);
				if(line2B.Count > 1)
					cad.listDatGrp(ref line2B,false);

				if(line2A.Count < 1 || line2B.Count < 1) return;
				if(hoseiFlag==0) {
					double fukkasAPosi = 0;
					double fukkasBPosi = 0;
					if(ofsetFlag==3) {
						fukkasAPosi = Lathe.LatheTNr;
						fukkasBPosi = Lathe.LatheTNr;
						if(width1>0)
							fukkasAPosi = -fukkasAPosi;
						if(width2>0)
							fukkasBPosi = -fukkasBPosi;
					}
					for(int i=0;i<line2A.Count;i++) {
						ld = (ListData)line2A[i];
						ld.Ys = ld.Ys - width1;
						if(i<line2A.Count-1)
							ld.Ye = ld.Ye - width1;
						else ld.Ye = ld.Ye + fukkasAPosi;
						line2A[i] = ld;
					}
					for(int i=0;i<line2B.Count;i++) {
						ld = (ListData)line2B[i];
						ld.Ys = ld.Ys + width2;
						if(i<line2B.Count-1)
							ld.Ye = ld.Ye + width2;
						else ld.Ye = ld.Ye - fukkasBPosi;
						line2B[i] = ld;
					}
				}
				else {
					double w1 = width1;
					double w2 = width2;
					if(w1<0) w1 = w1 + Lathe.LatheTNr;
					else w1 = w1 - Lathe.LatheTNr;
					if(w2<0) w2 = w2 + Lathe.LatheTNr;
					else w2 = w2 - Lathe.LatheTNr;
					ld = (ListData)line2A[line2A.Count-1];
					ld.Ye = ld.Ye + w1;
					line2A[line2A.Count-1] = ld;
					ld = (ListData)line2B[line2B.Count-1];
					ld.Ye = ld.Ye - w2;
					line2B[line2B.Count-1] = ld;
				}
			}
			else {
				if(hoseiFlag==0) {
					for(int i=0;i<line1A.Count;i++) {
						ld = (ListData)line1A[i];
						ld.Ys = ld.Ys - width1;
						if(i<line1A.Count-1)
							ld.Ye = ld.Ye - width1;
						line2A.Add(ld);
					}
					for(int i=0;i<line1B.Count;i++) {
						ld = (ListData)line1B[i];
						ld.Ys = ld.Ys + width2;
						if(i<line1B.Count-1)
							ld.Ye = ld.Ye + width2;
						line2B.Add(ld);
					}
				}
				else {
					double w1 = width1;
					double w2 = width2;
					if(w1<0) w1 = w1 + Lathe.LatheTNr;
					else w1 = w1 - Lathe.LatheTNr;
					if(w2<0) w2 = w2 + Lathe.LatheTNr;
					else w2 = w2 - Lathe.LatheTNr;
					for(int i=0;i<line1A.Count;i++) {
						ld = (ListData)line1A[i];
						if(i==line1A.Count-1)
							ld.Ye = ld.Ye + w1;
						line2A.Add(ld);
					}
					for(int i=0;i<line1B.Count;i++) {
						ld = (ListData)line1B[i];
						if(i==line1B.Count-1)
							ld.Ye = ld.Ye - w2;
						line2B.Add(ld);
					}
				}
			}
		}

		public void subNeji(int st)
		{
		}

		/// <summary>
		/// Path as drawn: the step's elements are written without offset or lead moves, after the
		/// tool change, coolant and approach rapid.
		/// </summary>
		public void subFree(int st)
		{
			Cam.fmMsg.labelCamMsg.Text = "第" + Convert.ToString(Cam.KouteiNo) + "工程（手動加工の出力計算）";
			Application.DoEvents();
			CamData cd;
			ArrayList lineData = new ArrayList();
			uint koutei;
			int var;
			int plusCnt=0;
			setTopData(ref st,out koutei,out var);
			ListData ld = new ListData();
			for(int i=0;i<Cam.CamDat.Count;i++) {
				cd = (CamData)Cam.CamDat[i];
				if(cd.ID1==koutei && cd.Patern==22) {
					xAp = cd.Cx; yAp = cd.Cy;
				}
				else if(cd.ID1==koutei && cd.Patern < 4) {
					ld.Id = cd.ID2;
					ld.Patern = cd.Patern;
					ld.Xs = cd.Xs;
					ld.Xe = cd.Xe;
					ld.Ys = cd.Ys;
					ld.Ye = cd.Ye;
					ld.Cx = cd.Cx;
					ld.Cy = cd.Cy;
					ld.R = cd.R;
					lineData.Add(ld);
					if(ld.Ys < 0 && ld.Ye < 0) plusCnt--;
					else if(ld.Ys > 0 && ld.Ye > 0) plusCnt++;
				}
			}
			// A step without elements writes nothing, not even the tool change.
			if(lineData.Count < 1) return;//図形が無い。
			if(plusCnt > 0) backMode = true;
			else backMode = false;
			if(!para2) cam.atcOutPutLathe(ref atcEnd,atcSt);
			cam.coolOutPut(cool1,cool2,cool3,false);
			NcOutPut1(0,xAp,yAp,0);
			listToNcOutPut(lineData);
			cam.atcEndOutPut(atcEnd);
		}

		public void subKoteiKakou(int st)
		{
		}
	}
}
