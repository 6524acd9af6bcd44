/*
 * Loads localized strings from XML text assets, one folder per language code. On first use the
 * singleton scans the project's localization folder on disk for language folders and XML file
 * names, picks the language from the system language, and caches every string of each file with
 * file and phrase ids. Lookups by ids use that cache, while lookups by file name and key reread
 * the asset each time. A missing file, key or id yields an empty string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace SelveRio
{
	public class SelveRioization
		{

				/// <summary>
				/// One cached string: its file name, the file's index in the sorted list, its
				/// position in the file, its lower-cased key and its text.
				/// </summary>
				private class TextElement
				{	
			public string fileCode = string.Empty;
			public int fileId = -1;
			public int phraseId = -1;
			public string phraseShortCode = string.Empty;
			public string phraseText = string.Empty;
			
			public TextElement (string fcode, int fid, int pid, string pscode, string ptext)
			{
						fileCode = fcode;
						fileId = fid;
						phraseId = pid;
						phraseShortCode = pscode;
						phraseText = ptext;
				}
		}
		
				/// <summary>
				/// Maps Unity system language names to codes; several Chinese names share zh and
				/// Unknown falls back to en.
				/// </summary>
				private Dictionary<string, string> allLang = new Dictionary<string, string> {
			{"Afrikaans","af"},
			{"Arabic","ar"},
			{"Basque","eu"},
			{"Belarusian","be"},
			{"Bulgarian","bg"},
			{"Catalan","ca"},
			{"Chinese","zh"},
			{"Czech","cs"},
			{"Danish","da"},
			{"Dutch","nl"},
			{"English","en"},
			{"Estonian","et"},
			{"Faroese","fo"},
			{"Finnish","fi"},
			{"French","fr"},
			{"German","de"},
			{"Greek","el"},
			{"Hebrew","he"},
			{"Icelandic","is"},
			{"Indonesian","id"},
			{"Italian","it"},
			{"Japanese","ja"},
			{"Korean","ko"},
			{"Latvian","lv"},
			{"Lithuanian","lt"},
			{"Norwegian","no"},
			{"Polish","pl"},
			{"Portuguese","pt"},
			{"Romanian","ro"},
			{"Russian","ru"},
			{"SerboCroatian","sr"},
			{"Slovak","sk"},
			{"Slovenian","sl"},
			{"Spanish","es"},
			{"Swedish","sv"},
			{"Thai","th"},
			{"Turkish","tr"},
			{"Ukrainian","uk"},
			{"Vietnamese","vi"},
			{"ChineseSimplified","zh"},
			{"ChineseTraditional","zh"},
			{"Unknown","en"},
			{"Hungarian", "hu"}};		
		
				private List<string> currLang = new List<string>();
				private static SelveRioization instance;
				private List<string> files = new List<string> ();
				private List<TextElement> texts = new List<TextElement> ();
				private string language = "en";
				private string resourseDirectory = "Assets/Resources";
				private string localDirectory = "Localization";
				public string gsl_mini_log;
		
		private SelveRioization ()
				{
						// Assigning instance here is what getInstance returns, since the new
						// object itself is discarded there.
						instance = this;
						initLocal ();
				}
				
				public static SelveRioization getInstance ()
				{		
						if (instance == null) {
								new SelveRioization ();
						}				
						return instance;
				}
		
				private void refreshFiles ()
				{
						files.Clear();
						currLang.Clear();
						// Paths are relative to the process working directory.
						string dir = System.IO.Directory.GetCurrentDirectory () + "/" + resourseDirectory + "/" + localDirectory;
						if (Directory.Exists (dir)) {
								DirectoryInfo root = new DirectoryInfo (dir);				
								DirectoryInfo[] childrens = root.GetDirectories ();
								foreach (DirectoryInfo ch in childrens) {		
										// Each subfolder name counts as one language.
										if (!currLang.Contains (ch.Name)) {
												currLang.Add (ch.Name);
										}						
										FileInfo[] fileInfos = ch.GetFiles ();
										foreach (FileInfo fi in fileInfos) {
												if (fi.Name.EndsWith (".xml")) {
														// A name like menu.xml becomes menu; Replace removes
														// every .xml occurrence in the name.
														string filename = fi.Name.Replace (".xml", string.Empty);
														if (!files.Contains (filename)) {
																files.Add (filename);
														}
												}
										}		
								}
						}
						// Sorting fixes the order that refreshTexts turns into file ids.
						files.Sort ();
				}
		
				private void refreshTexts ()
				{
						texts.Clear();
						int fID = 0;
						foreach (string fname in files) {
								// Resources.Load takes the path without extension, under the
								// current language code.
								string path = localDirectory + "/" + language + "/" + fname;
								TextAsset textAssets = (TextAsset)Resources.Load (path);
								if (textAssets != null) {	
										
										XmlDocument xmlDoc = new XmlDocument ();
										xmlDoc.XmlResolver = null;
					
										xmlDoc.LoadXml (textAssets.text);//-- loads xml from string
										XmlElement root = xmlDoc.DocumentElement;
										XmlNodeList stringNodes = root.GetElementsByTagName ("string");										
										
										for (int p=0; p<stringNodes.Count; p++) {
							// Each string node needs at least one attribute; the first one,
							// lower-cased, is the key.
							string nm = stringNodes [p].Attributes [0].InnerText.ToLower ();											
												texts.Add (new TextElement (fname, fID, p, nm, stringNodes [p].InnerText));
										}
								}
								// Incremented even when the file is absent, so ids stay equal to
								// indexes in getFiles.
								fID++;						
						}
				}
		
				public void generateDirectoryStructure (string name)
				{
						string dir = System.IO.Directory.GetCurrentDirectory () + "/" + resourseDirectory + "/" + localDirectory;
						// Creates the language folder only if the localization root already
						// exists.
						if (Directory.Exists (dir)) {
								string thedir = dir + "/" + name;
								if (!Directory.Exists (thedir)) {
										Directory.CreateDirectory (thedir);
								}
						}
				}
		
				public string getTranslation (int fid, int pid)
				{
						string result = string.Empty;
						for (int i=0; i<texts.Count; i++) {
								TextElement t = texts [i];
								// No break, so with duplicates the last match wins; no match gives
								// an empty string.
								if ((t.fileId == fid) && (t.phraseId == pid)) {
										result = t.phraseText;
								}							
						}
						return result;
				}
		
				public string getTranslation (string file, string key)
				{	
						string result = string.Empty;
						string path = localDirectory + "/" + language + "/" + file;
						TextAsset textAssets = (TextAsset)Resources.Load (path);
						if (textAssets != null) {		
								XmlDocument xmlDoc = new XmlDocument ();
								xmlDoc.XmlResolver = null;
				
								xmlDoc.LoadXml (textAssets.text);//-- loads xml from string
								XmlElement root = xmlDoc.DocumentElement;
								XmlNodeList stringNodes = root.GetElementsByTagName ("string");
						
								// Keys are lower-cased before comparison, so key must be lowercase
								// to match; the last matching node wins.
								for (int p=0; p<stringNodes.Count; p++) {
										string nm = stringNodes [p].Attributes [0].InnerText.ToLower ();
										if (key.Equals (nm)) {
												result = stringNodes [p].InnerText;
										}
								}		
						}
						return result;
				}
		
				public string[] getFiles ()
				{
						return files.ToArray ();
				}
		
				/// <summary>
				/// Returns the keys of one file in file order; an unknown id gives an empty array.
				/// </summary>
				public string[] getPhrases (int fileId)
				{
						List<string> result = new List<string> ();
						for (int i=0; i<texts.Count; i++) {						
								if (texts [i].fileId == fileId) {
										result.Add (texts [i].phraseShortCode);
								}
						}
						return result.ToArray ();
				}
		
				public void initLocal ()
				{		
						// Order matters: texts need both the file list and the language code.
						refreshFiles ();
						initLang ();
						refreshTexts ();
				}
		
				public void initLang ()
				{
						gsl_mini_log = string.Empty;
						language = getSystemLanguage ();
				}
		
				private string getSystemLanguage ()
				{	string result;
						// E.g. German maps to de; a name absent from allLang becomes en.
						string str=Application.systemLanguage.ToString();
						// gsl_mini_log records each step of the language choice and is reset by
						// initLang.
						gsl_mini_log += str;
						if (!allLang.TryGetValue (str, out result)) {
								gsl_mini_log += ";try to get failed";
								result = "en";
						} else {
					gsl_mini_log += ";try to get succeed : " + result;
								try {
							// The code must also parse, ignoring case, as a CurrentLangs name,
							// otherwise en is used.
							System.Enum.Parse( typeof( CurrentLangs ), result, true );
								} catch (System.ArgumentException e) {
								result="en";
									gsl_mini_log+=";" + e.ToString();
						}
				}						
								return result;
						}
		
				
				/////////////////////////////// GETTERS  /SETTERS
				public string ResourseDirectory {
						get {
								return resourseDirectory;
						}
						set {
								resourseDirectory = value;
						}
				}
		
				public string LocalDirectory {
						get {
								return localDirectory;
						}
						set {
								localDirectory = value;
						}
				}
		
				public Dictionary<string, string> AllLang {
						get {
								return allLang;
						}
				}
		
				public List<string> CurrLang {
						get {	
								// Reading this property rescans the disk first.
								refreshFiles ();
								return currLang;
						}
				}
		
		}
}
