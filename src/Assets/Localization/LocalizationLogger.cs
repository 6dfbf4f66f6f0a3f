/*
 * Records localization lookups that fail or return an empty value, keeping one list for each
 * outcome and mirroring each list to its own XML file under Application.persistentDataPath. On
 * awake, each list is filled from its file when that file exists and holds entries. While the
 * component is enabled, it listens to the Localization failure and empty events. Each new pair of
 * language code and key is appended to the matching list, and that whole list is then rewritten to
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALMEZA.Patterns.Base;
using UnityEngine;

namespace LocalizationHelpers
{
	public class LocalizationLogger : SingletonMonoBehaviour<LocalizationLogger>
	{
		/// <summary>
		/// These names begin with a slash because they are concatenated directly onto
		/// Application.persistentDataPath to build full paths.
		/// </summary>
		private const string MISSED_FILE_NAME = "/missedLocalizationKeys.txt";
		private const string EMPTY_FILE_NAME = "/emptyLocalizationKeys.txt";
		
		/// <summary>
		/// WriteLog adds a language code and key pair only when it is not already in the list, so
		/// each pair it records appears once.
		/// </summary>
		[HideInInspector]
		public List<LocalizationLogUnit> _missedKeys = new List<LocalizationLogUnit>();
		[HideInInspector]
		public List<LocalizationLogUnit> _emptyKeys = new List<LocalizationLogUnit>();

		protected override void OnAwake()
		{
			base.OnAwake();

			LoadFile(_emptyKeys, EMPTY_FILE_NAME);
			LoadFile(_missedKeys, MISSED_FILE_NAME);
		}

		private void LoadFile(List<LocalizationLogUnit> keysList, string fileName)
		{
			// If the file is missing, or its contents deserialize to null or an empty list, the
			// in-memory list keeps whatever it already held; otherwise it is replaced by the
			// file's contents.
			if (File.Exists(Application.persistentDataPath + fileName))
			{
				var data = XmlSerial.ReadXml<List<LocalizationLogUnit>>(Application.persistentDataPath + fileName);
				if (data != null && data.Count > 0)
				{
					keysList.Clear();
					keysList.AddRange(data);
				}
			}
		}
		
		private void OnEnable()
		{
			// The handlers are attached only while the component is enabled, and OnDisable
			// detaches the same handlers, so a disabled logger records nothing.
			Localization.OnGetKeyFailed += OnGetKeyFailedHandler;
			Localization.OnGetKeyEmpty += OnGetKeyEmptyHandler;
		}
		
		private void OnDisable()
		{
			Localization.OnGetKeyFailed -= OnGetKeyFailedHandler;
			Localization.OnGetKeyEmpty -= OnGetKeyEmptyHandler;
		}
		
		private void OnGetKeyFailedHandler(string languageCode, string key, string sceneName)
		{
			WriteLog(_missedKeys, MISSED_FILE_NAME, languageCode, key, sceneName);
		}
		
		private void OnGetKeyEmptyHandler(string languageCode, string key, string sceneName)
		{
			WriteLog(_emptyKeys, EMPTY_FILE_NAME, languageCode, key, sceneName);
		}

		private void WriteLog(List<LocalizationLogUnit> keysList, string fileName, string languageCode, string key, string sceneName)
		{
			// Duplicates are matched on key and language code only. A key that is missed in two
			// scenes is logged once, with the scene where it was first seen.
			LocalizationLogUnit sameUnit = keysList.Find(log => log.LanguageKey == key && log.LanguageCode == languageCode);
			if (sameUnit == null)
			{
				LocalizationLogUnit unit = new LocalizationLogUnit();
				unit.LanguageCode = languageCode;
				unit.LanguageKey = key;
				unit.SceneName = sceneName;
				AddUnit(keysList, fileName, unit);
			}
		}

		private void AddUnit(List<LocalizationLogUnit> keysList, string fileName, LocalizationLogUnit unit)
		{
			keysList.Add(unit);
			Debug.Log ("LocalizationLogger Write to: " + Application.persistentDataPath + fileName);		
			// The whole list is rewritten on every new entry, so the file always matches memory,
			// and each write costs more as the list grows.
			GALMEZA.Patterns.Base.XmlSerial.WriteXml (Application.persistentDataPath + fileName, keysList, false);
		}
	}

	[Serializable]
	public class LocalizationLogUnit
	{
		public string LanguageCode;
		public string LanguageKey;
		public string SceneName;
	}
}
