/*
 * Fetches house promotions from a web endpoint keyed by the game identifier, downloads the banner
 * image for one size and caches one AdBannerData per size. LoadAd starts LoadAdCoroutine unless
 * the platform is unsupported or a request is already running. The coroutine requests the JSON,
 * parses it with a custom converter, fetches the texture and stores it, then raises
 * OnAdLoadedEvent and the optional callback. Failures raise OnAdFailedToLoadEvent with a message
 * instead. Once a load has succeeded, Update repeats it for the auto-load size every _refreshRate
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.ExtensionMethods;
using VelraVel.Common.Runtime.Singletons;
using VelraVel.Common.Runtime.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace VelraVel.Common.Runtime.Ads.InHouse
{
	[SingletonAttribute( SingletonAttribute.Type.ExistsInScene, SingletonAttribute.Type.CreateOnNewGameObject )]
	public class InHouseAdsManager : BaseGameobjectSingleton<InHouseAdsManager>
	{
		[SerializeField]
		private bool _autoLoad;
		
		[SerializeField]
		private AdSize _adSizeToAutoLoad;
		
		/// <summary>
		/// Seconds between automatic reloads, timed with realtimeSinceStartup, so Time.timeScale
		/// does not stretch it.
		/// </summary>
		[SerializeField]
		[Range( 5, 60 )]
		private float _refreshRate = 30;
		
		/// <summary>
		/// Appended to BaseUrl to form the request URL; OnValidate fills it from
		/// Application.identifier when left empty.
		/// </summary>
		[SerializeField]
		private string _gameIdentifier;
		
		[SerializeField]
		private OnAdLoaded _onAdLoaded = new OnAdLoaded();
		
		[SerializeField]
		private OnAdFailedToLoad _onAdFailedToLoad = new OnAdFailedToLoad();
		
		private const string BaseUrl = "https://promotion.example/";
		
		private bool _isInHouseAdSupported;
		/// <summary>
		/// Blocks overlapping requests; every exit of LoadAdCoroutine clears it, otherwise all
		/// later LoadAd calls would return early for good.
		/// </summary>
		private bool _isRequestBeingProcessed;
		
		/// <summary>
		/// Zero or -1 until the first full success, and Update reloads only while it is positive.
		/// </summary>
		private float _lastSuccessfulRequestTime;
		
		/// <summary>
		/// Null until the first banner arrives, then one entry per size, replaced on each reload of
		/// that size.
		/// </summary>
		private Dictionary<AdSize, AdBannerData> _banners;

		public OnAdLoaded OnAdLoadedEvent { get { return _onAdLoaded; } }
		public OnAdFailedToLoad OnAdFailedToLoadEvent { get { return _onAdFailedToLoad; } }
		/// <summary>
		/// Throws when no banner of that size has been stored yet; callers check IsAdReady first.
		/// </summary>
		public AdBannerData this[AdSize adSize] { get { return _banners[adSize]; } }

		private void Reset()
		{
			OnValidate();
		}

		/// <summary>
		/// Fills an empty identifier from the app identifier and never overwrites one already set.
		/// </summary>
		private void OnValidate()
		{
			if ( !string.IsNullOrEmpty( _gameIdentifier ) )
			{
				return;
			}
			
			if ( !string.IsNullOrEmpty( Application.identifier ) )
			{
				_gameIdentifier = Application.identifier;
			}
		}

		private void Update()
		{
			// Example: with _refreshRate 30 and a last success at 12.0, a reload is asked for from
			// 42.0 on. While it runs, LoadAd's guard turns the per-frame calls into no-ops, and a
			// failed reload keeps the old time, so the next free frame retries.
			if ( _lastSuccessfulRequestTime > 0 && Time.realtimeSinceStartup - _lastSuccessfulRequestTime >= _refreshRate )
			{
				LoadAd( _adSizeToAutoLoad );
			}
		}
		
		/// <summary>
		/// On every failure path the cached banners are left as they were.
		/// </summary>
		private IEnumerator LoadAdCoroutine( AdSize adSize, Action<AdBannerData> callback = null )
		{
			_isRequestBeingProcessed = true;
			
			using ( UnityWebRequest request = UnityWebRequest.Get( BaseUrl + _gameIdentifier ) )
			{
				yield return request.Send();
				
				// Request errors end the load here, with the error text both logged and passed to
				// the failure event.
				if ( request.error != null )
				{
					Debug.LogFormat( this, request.error );
					_onAdFailedToLoad.Invoke( request.error );
					_isRequestBeingProcessed = false;
					yield break;
				}
				
				// A reply that is not JSON, or a promotion without its target or banners, throws while
				// reading; it is reported as a response that could not be read.
				InHouseAdServerJsonResponse serverResponse;
				try
				{
					serverResponse = JsonConvert.DeserializeObject<InHouseAdServerJsonResponse>( request.downloadHandler.text );
				}
				catch ( Exception )
				{
					serverResponse = null;
				}
				
				if ( serverResponse == null )
				{
					_onAdFailedToLoad.Invoke( "The server response could not be deserialize." );
					_isRequestBeingProcessed = false;
					yield break;
				}
				
				// A readable reply can still carry an error flag and a message of its own.
				if ( serverResponse.Error )
				{
					Debug.LogFormat( this, serverResponse.ErrorMessage );
					_onAdFailedToLoad.Invoke( serverResponse.ErrorMessage );
					_isRequestBeingProcessed = false;
					yield break;
				}

				// The converter leaves Promotion null when the promotions key is missing or its
				// array is empty.
				if ( serverResponse.Promotion == null )
				{
					_onAdFailedToLoad.Invoke( "No inventory." );
					_isRequestBeingProcessed = false;
					yield break;
				}

				string targetUrl = null;
				string textureUrl = null;
				// Only the first promotion's banner of exactly this size is used; other sizes in
				// the reply are discarded.
				if ( serverResponse.Promotion.Banners.ContainsKey( adSize ) )
				{
					textureUrl = serverResponse.Promotion.Banners[adSize];
					targetUrl = serverResponse.Promotion.Target;
				}

				// No banner of this size: the load ends without raising either event and without
				// recording a success time, so Update does not start refreshing from this attempt.
				if ( textureUrl == null )
				{
					_isRequestBeingProcessed = false;
					yield break;
				}

				using ( UnityWebRequest textureRequest = UnityWebRequestTexture.GetTexture( textureUrl ) )
				{
					yield return textureRequest.Send();
					
					if ( textureRequest.error != null )
					{
						Debug.LogFormat( this, textureRequest.error );
						_onAdFailedToLoad.Invoke( textureRequest.error );
						_isRequestBeingProcessed = false;
						yield break;
					}
					
					AdBannerData banner = new AdBannerData( targetUrl, DownloadHandlerTexture.GetContent( textureRequest ) );
					
					// Create, replace or add keeps one banner per size; for example, a second
					// MediumRectangle load overwrites the first.
					if ( _banners == null )
					{
						_banners = new Dictionary<AdSize, AdBannerData> { { adSize, banner } };
					}
					else if ( _banners.ContainsKey( adSize ) )
					{
						_banners[adSize] = banner;
					}
					else
					{
						_banners.Add( adSize, banner );
					}

					// Listeners hear about banners of every size, so each InHouseBanner filters by
					// its own size.
					_onAdLoaded.Invoke( _banners[adSize] );
					if ( callback != null )
					{
						callback( _banners[adSize] );
					}
				}
			}
			// Reached only after a texture was stored, because every failure path has already left
			// the coroutine.
			_lastSuccessfulRequestTime = Time.realtimeSinceStartup;
			_isRequestBeingProcessed = false;
		}
		
		protected override void Initialise()
		{
			// In the editor, support is always on and the identifier is always reset from the app,
			// replacing any inspector value.
			if ( Application.isEditor )
			{
				_isInHouseAdSupported = true;
				_gameIdentifier = Application.identifier;
				Debug.LogFormat( this, "The game is playing in the editor.\n_isInHouseAdSupported initialised with: \"{0}\"\n_gameIdentifier initialised with: \"{1}\"", _isInHouseAdSupported, _gameIdentifier );
				if ( _isInHouseAdSupported && _autoLoad )
				{
					LoadAd( _adSizeToAutoLoad );
				}
				return;
			}
			
			// -1 keeps Update idle until the first success; on devices, support requires Android
			// or iPhone.
			_lastSuccessfulRequestTime = -1;
			_isInHouseAdSupported = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
			
			if ( !_isInHouseAdSupported )
			{
				return;
			}
			
			// Only a null identifier is replaced here; an empty string is kept as it is.
			if ( _gameIdentifier == null )
			{
				_gameIdentifier = Application.identifier;
			}

			if ( _isInHouseAdSupported && _autoLoad )
			{
				LoadAd( _adSizeToAutoLoad );
			}
		}
		
		/// <summary>
		/// Drops the cached banners and all listeners; the event fields are nulled, so
		/// OnAdLoadedEvent and OnAdFailedToLoadEvent return null afterwards.
		/// </summary>
		protected override void CleanUp()
		{
			if ( _banners != null )
			{
				_banners.Clear();
				_banners = null;
			}

			if ( _onAdLoaded != null )
			{
				_onAdLoaded.RemoveAllListeners();
				_onAdLoaded = null;
			}
			
			if ( _onAdFailedToLoad != null )
			{
				_onAdFailedToLoad.RemoveAllListeners();
				_onAdFailedToLoad = null;
			}
		}
		
		/// <summary>
		/// False on unsupported platforms and before any banner has loaded, even if one was
		/// requested.
		/// </summary>
		public bool IsAdReady( AdSize adSize )
		{
			return _isInHouseAdSupported && _banners != null && _banners.ContainsKey( adSize );
		}
		
		/// <summary>
		/// Returns without effect while another request runs, even one for a different size; the
		/// callback of such a call never fires.
		/// </summary>
		public void LoadAd( AdSize adSize, Action<AdBannerData> callback = null )
		{
			if ( !_isInHouseAdSupported )
			{
				Debug.LogFormat( this, "In house ad is not supported on {0}", Application.platform );
				return;
			}
			
			if ( _isRequestBeingProcessed )
			{
				return;
			}
			
			StartCoroutine( LoadAdCoroutine( adSize, callback ) );
		}
		
		[Serializable]
		public class OnAdLoaded : UnityEvent<AdBannerData>
		{}
		
		[Serializable]
		public class OnAdFailedToLoad : UnityEvent<string>
		{}
		
		/// <summary>
		/// Deserialization goes through the converter below rather than matching members by name.
		/// </summary>
		[JsonConverter( typeof (InHouseAdServerJsonResponseConverter) )]
		private class InHouseAdServerJsonResponse
		{
			private bool _error;
		
			private string _errorMessage;

			private Promotion _promotion;

			public bool Error { get { return _error; } set { _error = value; } }

			public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }

			public Promotion Promotion { get { return _promotion; } set { _promotion = value; } }
		}
	
		private class InHouseAdServerJsonResponseConverter : JsonConverter
		{
			public override bool CanRead { get { return true; } }

			public override bool CanWrite { get { return false; } }

			public override bool CanConvert( Type objectType )
			{
				return typeof (InHouseAdServerJsonResponse) == objectType;
			}

			public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Reads an optional error flag and message, plus a promotions array of which only the
			/// first entry is used. For example,
			/// {"error":false,"promotions":[{"target":"T","banners":{"N":"U"}}]} gives Error false,
			/// Target T and one Banners entry for the size that N maps to.
			/// </summary>
			public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
			{
				JObject jsonResponseObject = JObject.Load( reader );
				InHouseAdServerJsonResponse response = new InHouseAdServerJsonResponse();
			
				JToken error;
				if ( jsonResponseObject.TryGetValue( "error", out error ) )
				{
					// When the key is missing, Error keeps its default false.
					response.Error = error.Value<bool>();
				}

				JToken errorMessage;
				if ( jsonResponseObject.TryGetValue( "message", out errorMessage ) )
				{
					response.ErrorMessage = errorMessage.Value<string>();
				}

				JToken promotionsToken;
				if ( !jsonResponseObject.TryGetValue( "promotions", out promotionsToken ) )
				{
					return response;
				}

				JArray jArray = promotionsToken.Value<JArray>();
				// An empty array, like a missing key, leaves Promotion null, which the coroutine
				// reports as no inventory.
				if ( jArray.Count <= 0 )
				{
					return response;
				}
				
				Promotion promotion = new Promotion
				{
					Target = jArray[0]["target"].Value<string>()
				};

				Dictionary<AdSize, string> banners = new Dictionary<AdSize, string>();
				
				foreach ( JProperty adProperty in jArray[0]["banners"].Values<JProperty>() )
				{
					// Two names mapping to the same AdSize make Add throw, and the coroutine's
					// catch then reports the reply as unreadable.
					AdSize adSize = adProperty.Name.GetValueFromDescription<AdSize>();
					banners.Add( adSize, adProperty.Value.Value<string>() );
				}
				
				promotion.Banners = banners;

				response.Promotion = promotion;
				return response;
			}
		}
	
		private class Promotion
		{
			public string Target { get; set; }
			
			public Dictionary<AdSize, string> Banners { get; set; }
		}
	}
}
