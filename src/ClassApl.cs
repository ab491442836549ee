namespace RennoRel
{
	/// <summary>
	/// アプリケーション共通の設定
	/// </summary>
	public class ClassApl
	{
		/// <summary>
		/// プログラムのフォルダ (起動時に設定)
		/// </summary>
		public static string aplDir = "";
		/// <summary>
		/// SetDat 内の旋盤バイトリスト
		/// </summary>
		public static string LatheToolFileName = "LatheTool.ini";
		/// <summary>
		/// 現在の工程の工具No
		/// </summary>
		public static string LatheTNo = "";
	}
}
