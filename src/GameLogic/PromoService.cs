using UnityEngine;

namespace GameLogic
{
    // The "more games" list from the promo portal named by the promo_* settings.
    // Until the portal is asked it is never ready, and the menu hides its button.
    public class PromoService
    {
        public class GameDefinition
        {
            public Texture2D LoadedTexture;
            public string Link;
        }

        public static PromoService Instance { get; private set; }

        private readonly ApplicationConfig ApplicationConfig;

        private PromoService(ApplicationConfig applicationConfig)
        {
            ApplicationConfig = applicationConfig;
        }

        public bool IsReady { get; private set; }
        public GameDefinition[] GameDefinitions { get; private set; } = new GameDefinition[0];

        public static void Create(ApplicationConfig applicationConfig)
        {
            Instance = new PromoService(applicationConfig);
        }
    }
}
