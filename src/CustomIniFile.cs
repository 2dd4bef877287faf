using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// A managed INI file of "[section]" headers and "key=value" lines; section and key names are
/// compared without case. The file is read afresh on every call and written at once, so what
/// another program writes is seen on the next read.
/// </summary>
public class CustomIniFile
{
	private string path;

	/// <summary>
	/// The path "" names the script's own file, .\Scripts\ + getScriptname() + .ini.
	/// </summary>
	public CustomIniFile(string sPath)
	{
		path = sPath == "" ? ".\\Scripts\\" + THelper.getScriptname() + ".ini" : sPath;
	}

	private List<string> readLines()
	{
		return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
	}

	// Returns the line of the key in the section, or -1; sectionEnd is the line after the
	// section's last entry, or -1 when the section is missing.
	private static int findKey(List<string> lines, string key, string section, out int sectionEnd)
	{
		sectionEnd = -1;
		bool inSection = false;
		for (int i = 0; i < lines.Count; i++) {
			string line = lines[i].Trim();
			if (line.StartsWith("[") && line.EndsWith("]")) {
				inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
				if (inSection)
					sectionEnd = i + 1;
			} else if (inSection && line != "") {
				sectionEnd = i + 1;
				int eq = line.IndexOf('=');
				if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
					return i;
			}
		}
		return -1;
	}

	public string ReadINI(string key, string section, string sDefault)
	{
		List<string> lines = readLines();
		int i = findKey(lines, key, section, out int sectionEnd);
		return i < 0 ? sDefault : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
	}

	public void WriteINI(string key, string section, string value)
	{
		List<string> lines = readLines();
		int i = findKey(lines, key, section, out int sectionEnd);
		if (i >= 0) {
			lines[i] = key + "=" + value;
		} else if (sectionEnd >= 0) {
			lines.Insert(sectionEnd, key + "=" + value);
		} else {
			lines.Add("[" + section + "]");
			lines.Add(key + "=" + value);
		}
		File.WriteAllLines(path, lines);
	}

	/// <summary>
	/// A missing or empty value gives sDefault, which bWrite also writes to the file.
	/// </summary>
	public string settingsGetString(string key, string section, string sDefault, bool bWrite)
	{
		string value = ReadINI(key, section, "");
		if (value != "")
			return value;
		if (bWrite)
			WriteINI(key, section, sDefault);
		return sDefault;
	}

	/// <summary>
	/// A value that does not parse as a number gives dDefault too.
	/// </summary>
	public double settingsGetDouble(string key, string section, double dDefault, bool bWrite)
	{
		string value = settingsGetString(key, section, dDefault.ToString(CultureInfo.InvariantCulture), bWrite);
		return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : dDefault;
	}

	/// <summary>
	/// Keys are stored by name, e.g. "LControlKey"; a name that does not parse gives kDefault.
	/// </summary>
	public Keys settingsGetKey(string key, string section, Keys kDefault, bool bWrite)
	{
		string value = settingsGetString(key, section, kDefault.ToString(), bWrite);
		return Enum.TryParse(value, true, out Keys result) ? result : kDefault;
	}
}
