/*
 * A singleton made by Create and advanced by repeated OnUpdate calls. The constructor starts the
 * list request. OnGameListReceived turns the JSON list into games and starts one image download
 * for each. OnUpdate waits until every download is done, then publishes only the games whose
 * images loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;

namespace GameLogic
{
    // The "more games" list from the promo portal named by the promo_* settings: the list through WebManager,
    // then each game's image; ready once the images are in. Until then the menu hides its button.
    public class PromoService
    {
        public class GameDefinition : IDeserializable
        {
            public Texture2D LoadedTexture;
            public string Link;
            public string Image;

            public void Deserialize(Dictionary<string, object> dict)
            {
                dict.Deserialize(ref Link, "link", MiniJsonHelper.ConvertString);
                dict.Deserialize(ref Image, "image", MiniJsonHelper.ConvertString);
            }
        }

        public static PromoService Instance { get; private set; }

        private readonly ApplicationConfig ApplicationConfig;
        private readonly WebManager WebManager = new WebManager(new LogMessager());
        private List<GameDefinition> LoadingGames;
        private List<WWW> ImageRequests;

        private PromoService(ApplicationConfig applicationConfig)
        {
            ApplicationConfig = applicationConfig;
            // With no portal configured no request is made, so IsReady stays false and
            // GameDefinitions stays empty.
            if (!string.IsNullOrEmpty(applicationConfig.PromoPortal))
            {
                var paramList = new Dictionary<string, string> { { "lang", applicationConfig.PromoLang }, { "game", applicationConfig.PromoGameName } };
                WebManager.Request(applicationConfig.PromoPortal, paramList, WebRequestType.Get, OnGameListReceived);
            }
        }

        public bool IsReady { get; private set; }
        public GameDefinition[] GameDefinitions { get; private set; } = new GameDefinition[0];

        public static void Create(ApplicationConfig applicationConfig)
        {
            Instance = new PromoService(applicationConfig);
        }

        public void OnUpdate()
        {
            WebManager.OnUpdate();
            // ImageRequests stays null until the list arrives and is cleared after processing, so
            // the images are handled exactly once.
            if (ImageRequests != null && ImageRequests.All(request => request.isDone))
            {
                for (int i = 0; i < LoadingGames.Count; i++)
                {
                    // LoadImage resizes the texture to the decoded image, replacing the 2x2 size.
                    var texture = new Texture2D(2, 2);
                    // A failed download or undecodable bytes leave LoadedTexture null, and that
                    // game is dropped next.
                    if (ImageRequests[i].error == null && texture.LoadImage(ImageRequests[i].bytes))
                        LoadingGames[i].LoadedTexture = texture;
                }
                GameDefinitions = LoadingGames.Where(game => game.LoadedTexture != null).ToArray();
                // An empty list, or one where every image failed, leaves IsReady false.
                IsReady = GameDefinitions.Length > 0;
                ImageRequests = null;
            }
        }

        private void OnGameListReceived(string text, bool ok)
        {
            // A failed list request ends loading; nothing retries it.
            if (!ok)
                return;
            // A list with no games gives an empty ImageRequests, so the next OnUpdate finishes at
            // once with IsReady false.
            LoadingGames = MiniJsonHelper.Deserialize(text, MiniJsonHelper.ConvertList(MiniJsonHelper.ConvertType<GameDefinition>));
            var portal = new Uri(ApplicationConfig.PromoPortal);
            // Relative image paths resolve against the portal's folder, and absolute ones are used
            // as they are.
            ImageRequests = LoadingGames.Select(game => new WWW(new Uri(portal, game.Image).ToString())).ToList();
        }
    }
}
