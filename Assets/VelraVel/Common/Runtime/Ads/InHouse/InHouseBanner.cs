/*
 * Shows the house banner of one size as a clickable image. On enable it subscribes to the
 * manager's loaded event and either shows the cached banner or asks for one; a click opens the
 * banner's target link. Editor-time validation wires the required components and sizes the image
 * by its width to the banner's shape.
 */
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Ads.InHouse
{
	[RequireComponent( typeof(RawImage), typeof(Button), typeof(AspectRatioFitter) )]
	public class InHouseBanner : MonoBehaviour
	{
		[SerializeField]
		private AdSize _adSize;

		[SerializeField]
		private RawImage _rawImage;

		[SerializeField]
		private Button _button;
		
		[SerializeField]
		[HideInInspector]
		private AspectRatioFitter _aspectRatioFitter;
		
		private string _url;

		private void Reset()
		{
			OnValidate();
		}

		private void OnValidate()
		{
			if ( _rawImage == null )
			{
				_rawImage = GetComponent<RawImage>();
			}

			if ( _button == null )
			{
				_button = GetComponent<Button>();
			}
			// Turns off the button's press transition.
			_button.transition = Selectable.Transition.None;

			if ( _aspectRatioFitter == null )
			{
				_aspectRatioFitter = GetComponent<AspectRatioFitter>();
			}
			_aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
			// The ratio is width over height and width drives height, so 3.2 makes a 320-wide
			// banner 100 tall; any other size is shown square.
			switch ( _adSize )
			{
				case AdSize.MediumRectangle:
					_aspectRatioFitter.aspectRatio = 1.2f;
					break;
				case AdSize.LargeMobileBanner:
					_aspectRatioFitter.aspectRatio = 3.2f;
					break;
				case AdSize.MobileLeaderboard:
					_aspectRatioFitter.aspectRatio = 6.4f;
					break;
				default:
					_aspectRatioFitter.aspectRatio = 1;
					break;
			}
		}

		private void OnEnable()
		{
			// Raised for every size; Setup shows only this banner's own.
			InHouseAdsManager.Instance.OnAdLoadedEvent.AddListener( Setup );
			
			if ( InHouseAdsManager.Instance.IsAdReady( _adSize ) )
			{
				Setup( InHouseAdsManager.Instance[_adSize] );
			}
			else
			{
				// If another request is already running, this call is ignored, and the banner
				// waits for some later load of its size.
				InHouseAdsManager.Instance.LoadAd( _adSize );
			}
		}

		private void OnDisable()
		{
			// Skips unsubscribing when Instance returns null.
			if ( InHouseAdsManager.Instance != null )
			{
				InHouseAdsManager.Instance.OnAdLoadedEvent.RemoveListener( Setup );
			}
			_button.onClick.RemoveListener( OpenUrl );
		}
		
		private void Setup(AdBannerData bannerData)
		{
			// Ignores the passed data and rereads its own size from the cache, so loads of other
			// sizes leave it unchanged.
			if ( !InHouseAdsManager.Instance.IsAdReady( _adSize ) )
			{
				return;
			}
			bannerData = InHouseAdsManager.Instance[_adSize];
			_url = bannerData.Url;
			_rawImage.texture = bannerData.Texture2D;
			
			// Removing first keeps a single OpenUrl listener even though Setup runs again on every
			// reload.
			_button.onClick.RemoveListener( OpenUrl );
			_button.onClick.AddListener( OpenUrl );
		}
		
		private void OpenUrl()
		{
			Application.OpenURL( _url );
		}
	}
}
