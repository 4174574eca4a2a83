/*
 * Looks up sprites by composed names in the SpriteReferenceMono of a GameObject that the
 * constructor creates once and keeps across scene loads.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class ResourceReferenceManager
    {
        private readonly GameObject GameObject;
        private readonly SpriteReferenceMono SpriteReferenceMono;

        public ResourceReferenceManager()
        {
            GameObject = RenderHelper.CreateGameObject("MainSpriteReferenceGameObject");
            SpriteReferenceMono = GameObject.GetComponent<SpriteReferenceMono>();
            // Keeps the object, and with it the sprite lookup, alive when scenes change.
            Object.DontDestroyOnLoad(GameObject);
        }

        public Sprite GetCrystalSpriteName(Index1<CrystalSet> cristalIndex, Index1<PaletteSlot> index1)
        {
            // The name is "color", the crystal index, "_crystal_", then the slot value passed
            // through Digit2.
            return SpriteReferenceMono.GetSprite(string.Format("color{0}_crystal_{1}", cristalIndex, Utils.Helper.Digit2(index1.Value)));
        }

        public Sprite GetDotSpriteName(Index1<DotSet> dotIndex, bool darkTheme)
        {
            // With darkTheme true the name ends in "_dark", otherwise in "_bright".
            return SpriteReferenceMono.GetSprite(string.Format("dot{0}_{1}", dotIndex, ThemeSuffix(darkTheme)));
        }

        public Sprite GetCellEmptySpriteName(bool darkTheme)
        {
            return SpriteReferenceMono.GetSprite(string.Format("cell_empty_{0}", ThemeSuffix(darkTheme)));
        }

        public Sprite GetCrystalSpecularSpriteName(Index1<CrystalSet> cristalIndex, Index1<PaletteSlot> index1)
        {
            // The specular name depends only on the crystal index.
            return SpriteReferenceMono.GetSprite(string.Format("color{0}_specular", cristalIndex));
        }

        private static string ThemeSuffix(bool darkTheme)
        {
            return darkTheme ? "dark" : "bright";
        }
    }
}
