/*
 * Holds a banner's server fields (image url, target link, bid, cid and unique key) and copies them
 * between instances. Both the copy constructor and Set skip a null parent, so the fields keep
 * their previous values rather than being cleared.
 */
namespace PelteTra.Unity.Api
{
	public class BBObject 
	{
		public string url;
		public string link;
		public int bid;
		public int cid;
        public string unique;
		
		public BBObject()
		{
		}

		public BBObject(BBObject parent)
		{
			if (parent != null) 
			{
				url = parent.url;
				link = parent.link;
				bid = parent.bid;
				cid = parent.cid;
                unique = parent.unique;
			}
		}

        /// <summary>
        /// A banner counts as loaded only when unique is neither null nor empty. QuariToBannerCache
        /// uses this to tell a real download from the empty BannerObject the downloader hands back
        /// on any failure.
        /// </summary>
        public bool isInit { get { return unique != null && unique != string.Empty; } }

		public void Set(BBObject parent)
		{
			if (parent != null)
			{
				url = parent.url;
				link = parent.link;
				bid = parent.bid;
				cid = parent.cid;
                unique = parent.unique;
			}
		}

        public string LinkToPlatfom()
        {
            // Editor builds take the same Google form of the link as Android; OTHER and any
            // unlisted value return link unchanged.
            switch (QuariToSettings.platform)
            {
                case QuariToTargetPlatform.EDITOR:
                    return QuariToUtils.ConvertURLToGoogle(link);
                case QuariToTargetPlatform.ANDROID:
                    return QuariToUtils.ConvertURLToGoogle(link);
				case QuariToTargetPlatform.IOS:
					return QuariToUtils.ConvertURLToIOS(link);
                case QuariToTargetPlatform.OTHER:
                    return link;
                default:
                    return link;
            }
        }
	}

}
