using System;
using System.Collections.Generic;
using System.IO;

namespace Alralia {
	
	/// <summary>
	/// Reads an ini file: [section] lines, key = value lines, and ; or # comments.
	/// </summary>
	public class Ini {
		Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
		
		public Ini(string file) {
			Dictionary<string, string> section = null;
			foreach (string raw in File.ReadAllLines(file)) {
				string line = raw.Trim();
				if (line == "" || line.StartsWith(";") || line.StartsWith("#")) continue;
				
				if (line.StartsWith("[") && line.EndsWith("]")) {
					section = new Dictionary<string, string>();
					sections[line.Substring(1, line.Length - 2).Trim()] = section;
				} else {
					int split = line.IndexOf('=');
					section[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
				}
			}
		}
		
		public string this[string section, string key] {
			get {
				Dictionary<string, string> values;
				string value;
				if (!sections.TryGetValue(section, out values) || !values.TryGetValue(key, out value))
					throw new KeyNotFoundException(string.Format("No key \"{1}\" in section [{0}] of the config", section, key));
				return value;
			}
		}
	}
}
