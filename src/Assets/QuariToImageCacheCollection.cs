/*
 * Keeps the list of cached banner images in the XML file
 * persistentDataPath/QuariTo/data/cachedBanners.xml. Loading creates the folder, and an empty file
 * if none exists, then deserialises the whole list. Saving overwrites the file with the list it is
 * given, so callers load, change and save the full collection each time.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace PelteTra.Unity.Api
{
	[XmlTypeAttribute("cached_banners_collection")]
	public class ImageCacheCollection
	{
		private const string FILE_NAME = "/cachedBanners.xml";

		[XmlArrayAttribute("cached_banners")]
		public List<ImageCacheDataModel> CachedBanners;
		
		public ImageCacheCollection () 
		{
		}
		
		private static void CreateEmpty()
		{
			var collection = new ImageCacheCollection ();
			collection.CachedBanners = new List<ImageCacheDataModel>();
			
			// This root name must match the one used when loading and saving, or the file written
			// here cannot be read back.
			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute ("cached_banners_collection"));
			
			TextWriter writer = new StreamWriter (PersistentPathWithFileName, false);
			serializer.Serialize (writer, collection);
			writer.Close ();
		}

		public static ImageCacheCollection LoadFromPersistentData()
		{
			var dir = new DirectoryInfo(PersistentPath);
			if(!dir.Exists)
				dir.Create();
			
			// A missing file is first written out empty, so the read below finds a document to
			// parse.
			var file = new FileInfo (PersistentPathWithFileName);
			
			// create default settings if file not found
			if(!file.Exists)
				CreateEmpty();
			
			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute ("cached_banners_collection"));
			
			XmlReader obj = XmlReader.Create(PersistentPathWithFileName);
			ImageCacheCollection collection = serializer.Deserialize(obj) as ImageCacheCollection;
			obj.Close();
			
			return collection;
		}

		public static void SaveToPersistentData(ImageCacheCollection offers)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute ("cached_banners_collection"));
			
			// Without the append flag, the StreamWriter replaces the file's previous contents.
			TextWriter writer = new StreamWriter (PersistentPathWithFileName);
			serializer.Serialize (writer, offers);
			writer.Close ();
		}

		public static void DeleteCurrentCachedBanners()
		{
			// Deletes only the list file; the images in the banners folder remain.
			var file = new FileInfo (PersistentPathWithFileName);
			if(file.Exists)
				file.Delete();
		}

		public static string PersistentPath
		{
			get { 
				return Application.persistentDataPath+"/QuariTo/data";
			}
		}
		
		public static string PersistentPathWithFileName
		{
			get {
				return PersistentPath+FILE_NAME;
			}
		}
	}
}
