using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat's word lists from Resources/ChatWords: parts of random nicknames, danmu colours and
/// the tips by level tier (s1-s3 simplified, st1-st3 traditional Chinese); and the item names by
/// the short names the gift-code server sends ("abbr=Name" lines). The text asset holds
/// a "[list]" line before each list's entries, one a line.
/// </summary>
public class DictionaryManager {
	static Dictionary<string, List<string>> lists;

	public List<string> s1 { get { return List("s1"); } }
	public List<string> s2 { get { return List("s2"); } }
	public List<string> s3 { get { return List("s3"); } }
	public List<string> st1 { get { return List("st1"); } }
	public List<string> st2 { get { return List("st2"); } }
	public List<string> st3 { get { return List("st3"); } }

	public Dictionary<string, string> localEnName {
		get {
			Dictionary<string, string> names = new Dictionary<string, string>();
			foreach(string line in List("localEnName")){
				int split = line.IndexOf('=');
				names[line.Substring(0, split)] = line.Substring(split + 1);
			}
			return names;
		}
	}

	/// <summary>
	/// A word of the first list before one of the second, such as "勇敢的矿工".
	/// </summary>
	public string getRandomName(){
		return Pick("names1") + Pick("names2");
	}

	/// <summary>
	/// An NGUI colour code without brackets, such as "FFD700".
	/// </summary>
	public string getRandomColor(){
		return Pick("colors");
	}

	string Pick(string name){
		List<string> list = List(name);
		return list[Random.Range(0, list.Count)];
	}

	static List<string> List(string name){
		if(lists == null){
			lists = new Dictionary<string, List<string>>();
			TextAsset asset = Resources.Load<TextAsset>("ChatWords");
			List<string> current = null;
			foreach(string raw in asset.text.Split('\n')){
				string line = raw.Trim();
				if(line.StartsWith("[") && line.EndsWith("]")){
					current = new List<string>();
					lists[line.Substring(1, line.Length - 2)] = current;
				}else if(line.Length > 0 && current != null){
					current.Add(line);
				}
			}
		}
		return lists[name];
	}
}
