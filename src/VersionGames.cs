/*
 * Holds a versioned list of games parsed from JSON and writes it back in the same shape. The JSON
 * constructor builds the list and starts an image download for its last entry only. AddJsonData
 * merges later JSON by GameId, updating matches and appending new games, and takes the new
 * version. GameInfo fetches its image through TemplateUtRestApi and calls every callback that was
 * registered through GetImage while the image was missing.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using UTXmlParser;

public class VersionGames
{

    /// <summary>
    /// Parsing and GetJsonFormat use the same keys, so output can be read back in.
    /// </summary>
    private const string JSON_VERSION = "Version";
    private const string JSON_COLLECTION = "Collection";
    private const string JSON_GAME_NAME = "GameName";
    private const string JSON_IMAGE_URL = "ImageUrl";
    private const string JSON_GAME_URL = "GameUrl";
    private const string JSON_GAME_ID = "GameId";
    private int version;
    
    
    private List<GameInfo> collection;

    public VersionGames()
    {
        version =  0;
        collection = new List<GameInfo>() ;
    }
    public VersionGames(string json)
    {
        var data = Json.Deserialize(json) as Dictionary<String, object>;
        if (data != null) {
            // ToString followed by Parse accepts the version whether it arrives as a number or as
            // a string.
            version = Int32.Parse(data[JSON_VERSION].ToString());

            var items = data[JSON_COLLECTION] as List<object>;
            collection = new List<GameInfo>();
            foreach (var item in items)
            {
                // Each item must be an object holding all four keys; a missing key makes the
                // dictionary indexer throw.
                var it = (Dictionary<string, object>)item;
                var game = new GameInfo();
                game.GameId = it[JSON_GAME_ID].ToString();
                game.GameUrl = it[JSON_GAME_URL].ToString();
                game.ImageUrl = it[JSON_IMAGE_URL].ToString();
                game.GameName = it[JSON_GAME_NAME].ToString();
                collection.Add(game);
            }
            //Download only last element
            if (collection.Count > 0)
            {
                collection[collection.Count-1].DownloadTexture2D();
            }
        }
        else
        {
            // When the root is not an object, the state matches the default constructor.
            collection = new List<GameInfo>();
            version = 0;
        }
    }

    public int Version
    {
        get { return version; }
    }

    public List<GameInfo> Collection
    {
        get { return collection; }
    }

    public string GetJsonFormat()
    {
        var dict = new Dictionary<String, object>();
        // The version is written as a string, and the parse above accepts that.
        dict[JSON_VERSION] = version.ToString();
        var items = new List<Dictionary<string, object>>();
        foreach (var game in collection)
        {
            var item = new Dictionary<string,object>();
            item[JSON_GAME_ID] = game.GameId;
            item[JSON_GAME_NAME] = game.GameName;
            item[JSON_GAME_URL] = game.GameUrl;
            item[JSON_IMAGE_URL] = game.ImageUrl;
            items.Add(item);
        }
        dict[JSON_COLLECTION] = items;
        return Json.Serialize(dict);
    }
    
    /// <summary>
    /// Games added here get no image download started.
    /// </summary>
    public void AddJsonData(string json)
    {
        var data = Json.Deserialize(json) as Dictionary<String, object>;
        if (data != null)
        {
            version = Int32.Parse(data[JSON_VERSION].ToString());

            var items = data[JSON_COLLECTION] as List<object>;
            foreach (var item in items)
            {
                var it = (Dictionary<string, object>)item;
                var gameId = it[JSON_GAME_ID].ToString();
                // For example, two items with the same new id: the first is appended and the
                // second updates it.
                var game = collection.Find(x => x.GameId == gameId);
                //if game exist in collection
                if (game != null)
                {
                    game.GameName = it[JSON_GAME_NAME].ToString();
                    game.GameUrl = it[JSON_GAME_URL].ToString();
                    game.ImageUrl = it[JSON_IMAGE_URL].ToString();
                }
                else
                {
                    game = new GameInfo();
                    game.GameId = it[JSON_GAME_ID].ToString();
                    game.GameUrl = it[JSON_GAME_URL].ToString();
                    game.ImageUrl = it[JSON_IMAGE_URL].ToString();
                    game.GameName = it[JSON_GAME_NAME].ToString();
                    collection.Add(game);
                }
                
            }
        }
    }
}

public class GameInfo
{
    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check. Callbacks build up and
    /// are never removed.
    /// </summary>
    private Action<Texture2D, string> onImageDownloaded = (t, s) => { };
    public string GameId { get; set; }
    public string GameUrl { get; set; }
    public string ImageUrl { get; set; }
    public string GameName { get; set; }
    public Texture2D Image { get; set; }

    /// <summary>
    /// When the image is present it is returned and nothing is registered. Otherwise the callback
    /// is queued and null is returned; the callback later gets the texture and GameId.
    /// </summary>
    public Texture2D GetImage(Action<Texture2D , string> callback)
    {
        if (Image == null)
        {
            onImageDownloaded += callback;
        }
        return Image;
    }

    public void DownloadTexture2D()
    {
        if (Image == null)
        {
            TemplateUtRestApi.DownloadImage(ImageUrl, OnTextureDownload);
        }
    }

    private void OnTextureDownload(Texture2D obj)
    {
        Image = obj;
        // Passing GameId lets one handler serve several games.
        onImageDownloaded(Image,GameId);
    }
}
