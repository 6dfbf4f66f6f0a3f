/*
 * Pairs a cache key with the file path of its saved image, as one entry in the XML cache list.
 */
namespace PelteTra.Unity.Api
{
	public class ImageCacheDataModel {

		public string key;
		public string path;

		public ImageCacheDataModel()
		{
		}

		public ImageCacheDataModel(string key, string path)
		{
			this.key = key;
			this.path = path;
		}
	}

}
