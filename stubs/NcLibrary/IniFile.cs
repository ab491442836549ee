// Stands in for the maker's NcLibrary, which can't be had: the settings file reader, handed on to ini-parser.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace NcLibrary
{
	public class IniFile
	{
		private IniData data;

		public void fileOpen(string path)
		{
			data = null;
			if(File.Exists(path))
				data = new FileIniDataParser().ReadFile(path,Encoding.GetEncoding("Shift-JIS"));
		}

		/// <summary>
		/// ファイル、セクション、キーが無い時は既定値
		/// </summary>
		public string ReadString(string section,string key,string def)
		{
			if(data == null || !data.Sections.ContainsSection(section) || !data[section].ContainsKey(key))
				return def;
			return data[section][key];
		}

		public void fileClose()
		{
			data = null;
		}
	}
}
