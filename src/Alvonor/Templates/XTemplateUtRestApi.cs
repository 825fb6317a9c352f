/*
 * Fetches a version document of games from a web service and keeps its JSON in PlayerPrefs so that
 * it is downloaded again only when the saved copy is a week old or more. GetVersion picks the
 * saved copy or a new request, and RequestVersion runs the request as a coroutine on this
 * template. On success it builds VersionGames and saves the raw JSON with the current time.
 * VersionGames reads the version number and the list of games, and each GameInfo starts
 * downloading its image at once through the static DownloadImage. That method uses the instance
 * stored by OnSetup, so OnSetup must run before any image download.
 */
using Alvonor.Core;
using System.Collections;
using UnityEngine;
using System.Text;
using System;
using MiniJSON;
using System.Collections.Generic;

namespace Alvonor.Templates {
	[XType("Ut.Rest.Api")]
	public class XTemplateUtRestApi : XTemplateBase {

		private const string VERSION_LAST_CHECK_DATE = "version.last.save.date";
		private const string LAST_VERSION_JSON = "version.last.json";

		/// <summary>
		/// Stored by OnSetup; DownloadImage depends on it being set.
		/// </summary>
		private static XTemplateUtRestApi instance;
		/// <summary>
		/// Stays false while a request is pending, so GetVersion calls made meanwhile each start
		/// another request.
		/// </summary>
		private bool isVersionGamesLoaded;
		private VersionGames versionGames;
		private TimeSpan TIME_SPAN_WEEK = new TimeSpan(7,0,0,0);

		private const string VERSION_REQUEST = "http://dev.studio.example/api/getupdate/ver/";

		public override void OnSetup ( XParserXml.Tag tag )
		{
			base.OnSetup ( tag );
			// Makes this template the coroutine host that the static image downloads use.
			instance = this;
		}

		private void Request(string request, Action<string> onResponse)
		{
			StartCoroutine(RequestEnumerator(request, onResponse));
		}

		IEnumerator RequestEnumerator(string request, Action<string>onResponse)
		{	
			WWW www = new WWW(request);
			yield return www;

			XLog.Out(www.text);
			// A failed request is not answered, so nothing is parsed or cached from it and the next
			// GetVersion asks again.
			if (string.IsNullOrEmpty(www.error))
				onResponse(www.text);
		}


		public static void DownloadImage (string url, Action<Texture2D> onTextureDownload) {
			instance.StartCoroutine(DownloadingImage(url, onTextureDownload));
		}

		static IEnumerator DownloadingImage(string url, Action<Texture2D> onTextureDownload)
		{
			WWW www = new WWW(url);
			yield return www;

			onTextureDownload(www.texture );
		}

		public bool IsGamesVersionLoaded
		{
			get
			{
				return isVersionGamesLoaded;
			}
		}

		public VersionGames GamesVersion
		{
			get
			{
				return versionGames;
			}
		}

		/// <summary>
		/// Does nothing once versions are loaded.
		/// </summary>
		public void GetVersion()
		{			
			if(!isVersionGamesLoaded)
			{
				if(PlayerPrefs.HasKey(LAST_VERSION_JSON))
				{
					if(PlayerPrefs.HasKey(VERSION_LAST_CHECK_DATE))
					{
						// The saved time is written with DateTime.Now.ToString() and read back
						// with DateTime.Parse, both using the current culture.
						DateTime timeSaved = DateTime.Parse(PlayerPrefs.GetString(VERSION_LAST_CHECK_DATE));

						timeSaved = timeSaved.Add(TIME_SPAN_WEEK);

						// Example: a copy saved 3 days ago expires 4 days from now, so it is used;
						// one saved 8 days ago has expired and is fetched again.
						if(DateTime.Now > timeSaved)
						{
							RequestVersion();
							XLog.Out("Time span ");
						}
						else
						{
							versionGames = new VersionGames(PlayerPrefs.GetString(LAST_VERSION_JSON));
							isVersionGamesLoaded = true;
							XLog.Out("Load from prefs");
						}
					}
					else
					{
						RequestVersion();
						XLog.Out("no last check date");
					}
				}
				else
				{
					RequestVersion();
					XLog.Out ("no json version");
				}
			}
		}


		void RequestVersion ()
		{
			// The suffix "0" is appended to the request address.
			Request(VERSION_REQUEST+"0", delegate(string response) {
				versionGames = new VersionGames(response);
				
				isVersionGamesLoaded = true;

				// Runs only after a successful response, so the saved JSON and its time always
				// come from the same answer.
				ReSaveVersion();
				
				return; 
			});
		}

		private void ReSaveVersion()
		{
			PlayerPrefs.SetString(LAST_VERSION_JSON, versionGames.GetJsonFormat);
			PlayerPrefs.SetString(VERSION_LAST_CHECK_DATE, DateTime.Now.ToString());
		}
	}

	/// <summary>
	/// Keeps the raw JSON so it can be saved again exactly as it was received.
	/// </summary>
	public class VersionGames {

		private const string JSON_VERSION = "Version";
		private const string JSON_COLLECTION = "Collection";
		private const string JSON_GAME_NAME = "GameName";
		private const string JSON_IMAGE_URL = "ImageUrl";
		private const string JSON_GAME_URL = "GameUrl";
		private const string JSON_GAME_ID = "GameId";

		private int version;
		private List<GameInfo> collection;
		private string jsonFormat;

		public VersionGames (string json) {
			jsonFormat = json;
			var data = Json.Deserialize(json) as Dictionary<string, object>;
			
			// "Version" is read through its text form, so a JSON number or a numeric string both
			// parse.
			version = int.Parse(data[JSON_VERSION].ToString()); //Get a version
			
			// Get collection list
			List<object> games = data[JSON_COLLECTION] as List<object>;
			
			collection = new List<GameInfo>();
			
			foreach(object obj in games)
			{
				Dictionary<string, object> gameInfo = (Dictionary<string, object>)obj;

				GameInfo game = new GameInfo();
				
				game.GameId = gameInfo[JSON_GAME_ID].ToString();
				game.GameUrl= gameInfo[JSON_GAME_URL].ToString();
				game.ImageUrl = gameInfo[JSON_IMAGE_URL].ToString();
				game.GameName = gameInfo[JSON_GAME_NAME].ToString();
				// Each game starts its image download while it is being built; Image stays null
				// until that download finishes.
				game.DownloadTexture2D();

				collection.Add(game);
			}
		}

		public int Version {
			get
			{
				return version;
			}
		}

		public List<GameInfo> Collection
		{
			get
			{
				return collection;
			}
		}

		public string GetJsonFormat
		{
			get
			{
				return jsonFormat;
			}
		}
	}

	public class GameInfo {
		public string GameId { get; set; }
		public string GameUrl { get; set; }
		public string ImageUrl { get; set; }
		public string GameName { get; set; }
		public Texture2D Image { get; set; }

		public void DownloadTexture2D()
		{
			XTemplateUtRestApi.DownloadImage(ImageUrl, OnTextureDownload);
		}

		void OnTextureDownload (Texture2D obj)
		{
			Image = obj;
		}
	}
}
