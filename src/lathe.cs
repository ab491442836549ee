/*
 * Loads a lathe tool's outline from a binary CAD file into shared static lists and draws it onto a
 * Graphics surface. It also provides helpers for checking process names, labelling machining steps
 * and mapping codes to tool types and colors. setLatheToolCad fills LatheToolData from the file
 * named in the tool settings file, and ViewToolImage later reads that same list, so the load must
 * happen before drawing. All state lives in public static fields, so every caller shares one
 * current tool and one process-name list.
 */
using System;
using NcLibrary;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Collections;
using System.Drawing;

namespace RennoRel
{
    public class Lathe
    {
        #region カスタムプロパティ
        /// <summary>
        /// アプリケーションのバージョン日付(ランタイム用)
        /// </summary>
        public static DateTime VerDay = DateTime.Now;
        /// <summary>
        /// 加工工程名
        /// </summary>
        public static string LatheKouteiName = "";                                                  
        /// <summary>
        /// 工程名リスト
        /// </summary>
        public static StringCollection KouteiItems = new StringCollection();                        
        /// <summary>
        /// 刃先ポイント
        /// </summary>
        public static int LatheTHpoint = 0;                                                         
        /// <summary>
        /// バイト形状No
        /// </summary>
        public static float LatheTNr = 0;                                                           
        /// <summary>
        /// 形状パターン
        /// </summary>
        public static byte LatheTPatrn = 0;                                                         
        /// <summary>
        /// バイト幅
        /// </summary>
        public static float LatheTWidth = 10;                                                         
        /// <summary>
        /// 方向
        /// </summary>
        public static byte LatheHoukou = 1;                                                         
        /// <summary>
        /// 刃物名称
        /// </summary>
        public static string LatheTName = "";                                                       
        /// <summary>
        /// 刃物形状CADファイル名称
        /// </summary>
        public static string LatheTCadFile = "";                                                    
        /// <summary>
        /// 表示色
        /// </summary>
        public static byte LatheTColor = 0;                                                         
        /// <summary>
        /// 1枚当たりの回転数
        /// </summary>
        public static int LatheToolRPM = 0;                                                         
        /// <summary>
        /// 刃物形状データ
        /// </summary>
        public static ArrayList LatheToolData = new ArrayList();                                    
        #endregion

        #region クラス動作
        /// <summary>
        /// 旋盤バイトファイルよりバイト形状データを取得
        /// </summary>
        /// <param name="listCout">工程No</param>
        public static void setLatheToolCad(short listCout)
        {
            // Clearing first means that on every failure path below, such as a missing file or an
            // open or read error, the list ends up empty or holds only the records read before the
            // error.
            LatheToolData.Clear();
            // A negative number skips the settings lookup and keeps whatever LatheTCadFile already
            // holds, so -1 reloads the last named file.
            if(listCout > -1)
            {
                IniFile ini = new IniFile();
                ini.fileOpen(ClassApl.aplDir + "\\SetDat\\" + ClassApl.LatheToolFileName);
                // The section name is "Data" followed by the number, so 2 reads the key CadFile
                // from section Data2. A missing key yields an empty name.
                LatheTCadFile = ini.ReadString("Data" + Convert.ToString(listCout), "CadFile", "");
                ini.fileClose();
            }
            // The CAD file is looked up in SetDat under the application directory, next to the
            // tool settings file.
            string strPath = ClassApl.aplDir + "\\SetDat\\" + LatheTCadFile;
            if (File.Exists(strPath))
            {
                FileStream fs;
                BinaryReader dr;
                try
                {
                    fs = new FileStream(strPath, FileMode.Open);
                    // The encoding only matters for string reads. Every read below is a binary
                    // number.
                    dr = new BinaryReader(fs, Encoding.GetEncoding("Shift-JIS"));
                }
                catch
                {
                    MessageBox.Show("旋盤用バイト表示CADファイルのアクセスに失敗しました");
                    return;
                }
                try
                {
                    // The leading two-byte value is read and discarded. The 32-bit value after it
                    // gives the number of records.
                    dr.ReadUInt16();
                    uint dataCount = dr.ReadUInt32();
                    // Each record is 78 bytes, read in this fixed order: two single bytes (pattern
                    // and line width), nine doubles, and a 32-bit group number. The field order
                    // must match how the file was written.
                    for (uint i = 0; i < dataCount; i++)
                    {
                        CadData tm = new CadData("");
                        tm.Patern = dr.ReadByte();
                        tm.Width = dr.ReadByte();
                        tm.Cx = dr.ReadDouble();
                        tm.Cy = dr.ReadDouble();
                        tm.R = dr.ReadDouble();
                        tm.Xs = dr.ReadDouble();
                        tm.Ys = dr.ReadDouble();
                        tm.Xe = dr.ReadDouble();
                        tm.Ye = dr.ReadDouble();
                        tm.Qs = dr.ReadDouble();
                        tm.Qp = dr.ReadDouble();
                        tm.Grp = dr.ReadUInt32();
                        LatheToolData.Add(tm);
                    }
                    // Closing the BinaryReader also closes the underlying FileStream.
                    dr.Close();
                }
                catch
                {
                    // Records read before the failure, such as the ones before a truncated final
                    // record, stay in LatheToolData.
                    dr.Close();
                    MessageBox.Show("ファイル読込みエラー");
                }
            }
            else if(LatheTCadFile != "")
                MessageBox.Show("指定された旋盤バイト用CADデータがありません");
        }
        #endregion

        #region サブルーチン
        /// <summary>
        /// 重複チェック
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        internal static bool chkName(string Value)
        {
            // An empty name is rejected before the duplicate scan runs.
            if (Value == "")
            {
                MessageBox.Show("工程名がありません");
                return false;
            }
            // The comparison is exact, case-sensitive string equality. The method returns true
            // only when the name is non-empty and not already in KouteiItems.
            for (int i = 0; i < KouteiItems.Count; i++)
            {
                if (Value == KouteiItems[i])
                {
                    MessageBox.Show("リストに同じ名前の工程名があります。同一名は使用できないため設定をやり直してください。");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 加工方法と工程名の関連付けを行う
        /// </summary>
        /// <param name="kName"></param>
        /// <returns></returns>
        internal static string setCamName1(string kName)
        {
            // The number starts at 1 and goes up by one for each existing entry equal to kName, so
            // the result is always one past the current count.
            int No = 1;

            // For example, if "[SIAGE]" appears twice in Cam.CamList, No becomes 3 and the result
            // is "仕上げ-3".
            for (int i = 0; i < Cam.CamList.Count; i++)
            {
                if (Cam.CamList[i] == kName)
                    No++;
            }
            // An unrecognised key leaves the label empty, which gives a result such as "-1".
            string comt = "";
            if (kName == "[ARA1]")
                comt = "荒取(範囲)";
            else if (kName == "[ARA2]")
                comt = "荒取(倣い)";
            else if (kName == "[SIAGE]")
                comt = "仕上げ";
            else if (kName == "[MIZO]")
                comt = "溝加工";
            else if (kName == "[NEJI]")
                comt = "ねじ加工";
            else if (kName == "[KOTEI]")
                comt = "固定サイクル";
            else if (kName == "[FREE]")
                comt = "手動加工";
            return comt + "-" + No.ToString();
        }
        /// <summary>
        /// 旋盤バイトパターン選択
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public static string getToolPatern(byte no)
        {
            // Codes 0 to 4 map to a tool type label. Any other value returns an empty string.
            if (no == 0)
                return "外周";
            else if (no == 1)
                return "穴くり";
            else if (no == 2)
                return "溝バイト";
            else if (no == 3)
                return "ねじ切り";
            else if (no == 4)
                return "ドリル";
            return "";
        }
        /// <summary>
        /// ツール選択図を表示
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public static void ViewToolImage(Graphics gr, int x, int y)
        {
            float Cx = 0;
            float Cy = 0;
            // The pen's style and color are set once for the whole shape, while its width is set
            // for each element inside the loop.
            ClassCad.myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // Converts the pixel position x,y into CAD coordinates, which become the origin the
            // shape is drawn at.
            ClassCad.getCadZahyou(ref Cx, ref Cy, x, y);
            ClassCad.myPen.Color = getToolColor(LatheTColor);
            for (int i = 0; i < LatheToolData.Count; i++)
            {
                CadData obj = (CadData)LatheToolData[i];
                obj.Line = 1;
                // Stored coordinates are relative to the tool origin, so Cx and Cy are added to
                // the start, end and center points. The radius and angle values are left as read.
                obj.Xs = Cx + obj.Xs;
                obj.Ys = Cy + obj.Ys;
                obj.Xe = Cx + obj.Xe;
                obj.Ye = Cy + obj.Ye;
                obj.Cx = Cx + obj.Cx;
                obj.Cy = Cy + obj.Cy;
                ClassCad.myPen.Width = obj.Width;
                // Pattern 1 draws a line, 3 an arc and 4 a circle. Any other pattern value is
                // skipped without drawing.
                if (obj.Patern == 1)
                    ClassCad.subLinePaint(gr, obj.Xs, obj.Ys, obj.Xe, obj.Ye);
                else if (obj.Patern == 3)
                    ClassCad.subArcPaint(gr, obj);
                else if (obj.Patern == 4)
                    ClassCad.subCirclePaint(gr, obj);
            }
        }
        /// <summary>
        /// 表示色取得
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static Color getToolColor(byte color)
        {
            // Codes 0 through 7 select a fixed palette color. Both 0 and any value above 7 give
            // black.
            if(color == 0)
                return Color.Black;
            else if(color == 1)
                return Color.Blue;
            else if (color == 2)
                return Color.Red;
            else if (color == 3)
                return Color.Fuchsia;
            else if (color == 4)
                return Color.Green;
            else if (color == 5)
                return Color.Aqua;
            else if (color == 6)
                return Color.Yellow;
            else if (color == 7)
                return Color.Wheat;
            return Color.Black;
        } 
        #endregion
    }
}
