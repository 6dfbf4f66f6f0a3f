/*
 * Adds a show token, the downloaded sprite and four user handlers to the banner data. Loaded,
 * Show, Click and Close each invoke their handler if one is set and then clear it, so callers must
 * register again for the next event.
 */
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public class BannerObject : BBObject
	{
		public string token;
		public Sprite sprite;
		
		public BannerStatusCallback onLoad;
		public BannerStatusCallback onShow;
		public BannerCallback onClick;
		public BannerCallback onClose;
		
		public BannerObject() : base()
		{
		}
		
		public BannerObject(BBObject parent) : base(parent)
		{
		}
		
		public void Set(BannerObject parent)
		{
			base.Set(parent);
			
			if (parent != null) 
			{
				token = parent.token;
				sprite = parent.sprite;
			}
			else
			{
				// Unlike the base Set, a null parent clears token and sprite here, while the
				// inherited fields stay as they were.
				token = string.Empty;
				sprite = null;
			}
		}

		public void Loaded(bool status)
		{
			if (onLoad != null) {
				onLoad(status);
				// The handler is cleared after the call, so one that registers itself again from
				// inside its own call is lost.
				onLoad = null;
			}
		}

		public void Show(bool status){
			if (onShow != null) {
				onShow (status);
				onShow = null;
			}
		}
		
		public void Click()
		{
			if (onClick != null) {
				onClick ();
				onClick = null;
			}

            // The link opens whether or not an onClick handler was set.
            var url = LinkToPlatfom();
            Debug.Log("OpenURL: "+url);
			Application.OpenURL (url);
		}
		
		public void Close()
		{
			if (onClose != null) {
				onClose ();
				onClose = null;
			}
		}		
	}

}
