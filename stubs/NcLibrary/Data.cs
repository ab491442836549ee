// Stands in for the maker's NcLibrary, which can't be had: the data types that the program calls.
namespace NcLibrary
{
	/// <summary>
	/// 図形要素 (1 直線, 3 反時計回り円弧, 2 同じ円弧を終点から始点へ)
	/// </summary>
	public struct ListData
	{
		public uint Id;
		public byte Patern;
		public double Xs,Ys,Xe,Ye,Cx,Cy,R;
		public int Count;

		public ListData(uint id,byte patern,double xs,double ys,double xe,double ye,double cx,double cy,double r)
		{
			Id = id;
			Patern = patern;
			Xs = xs;
			Ys = ys;
			Xe = xe;
			Ye = ye;
			Cx = cx;
			Cy = cy;
			R = r;
			Count = 0;
		}
	}

	/// <summary>
	/// 工程の図形データ (ID1 工程No)
	/// </summary>
	public class CamData
	{
		public uint ID1,ID2;
		public byte Patern;
		public double Xs,Ys,Xe,Ye,Cx,Cy,R;
	}

	/// <summary>
	/// CAD図形データ
	/// </summary>
	public struct CadData
	{
		public byte Patern,Width,Line;
		public double Cx,Cy,R,Xs,Ys,Xe,Ye,Qs,Qp;
		public uint Grp;

		// The callers pass no data in the string: every value starts at zero.
		public CadData(string name)
		{
			this = new CadData();
		}
	}

	public struct T2Ddata
	{
		public double x,y;
	}
}
