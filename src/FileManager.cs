/*
 * Reads and writes text files at path/sub/name.txt, creating the subfolder when writing and never
 * overwriting a file that already exists. Loading gives an empty string when the file cannot be
 * opened. GetDailyData parses that text with LitJson into a card array taken from the Daily folder
 * under the persistent data path.
 */
using UnityEngine;
using System.IO;
public class FileManager {

	public FileManager(){}

	public static bool isExistFile(string path, string sub, string name){
		return File.Exists(path + "/" + sub + "/" + name +".txt");
	}
	public static void CreateFile(string path,  string sub, string name, string info){
		if (!Directory.Exists(path + "/" + sub)) {
			Directory.CreateDirectory(path + "/" + sub);
		}
		StreamWriter sw;
		FileInfo fi = new FileInfo(path + "/" + sub + "/" + name +  ".txt");
		// If the file already exists it is left unchanged: the method logs a message and returns
		// without writing info.
		if(!fi.Exists) {
			sw = fi.CreateText();
		} else {
			Debug.Log("Has Exit");
			return;
		}
		sw.Write(info);
		sw.Close();
		sw.Dispose();
	}
	
	public static string LoadFile(string path,  string sub, string name){
		StreamReader sr = null;
		try{
			sr = File.OpenText(path + "/" + sub + "/" + name  + ".txt");
		}catch(System.Exception){
			return string.Empty;
		}
		
		string line =sr.ReadToEnd();
		sr.Close();
		sr.Dispose();
		return line;
		
	}

	public static Deck.CardData[] GetDailyData(Rules.RuleType type , string id)
	{
		string info = LoadFile(Application.persistentDataPath , "Daily" , type.ToString() + id + "True");
		return LitJson.JsonMapper.ToObject<Deck.CardData[]>(info);
	}
}
