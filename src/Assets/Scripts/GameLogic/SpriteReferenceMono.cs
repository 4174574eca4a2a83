/*
 * Looks up sprites by name in an inspector-assigned list. GetSprite throws when a name is missing,
 * GetSpriteIfExist returns null instead, and the two helpers build names from a prefix plus a
 * number formatted by Helper.Digit2.
 */
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class SpriteReferenceMono : MonoBehaviour
    {
        public List<Sprite> SpriteList;

        public Sprite GetSprite(string spriteName)
        {
            Sprite ret = GetSpriteIfExist(spriteName);
            // Unity's bool conversion treats both null and destroyed sprites as missing.
            if (!ret)
                throw new System.Exception(string.Format("There is no sprite with name {0}", spriteName.Envelope()));
            return ret;
        }

        public Sprite GetSpriteIfExist(string spriteName)
        {
            // The `s &&` check skips null or destroyed entries before their name is read. When
            // names are duplicated, the first match wins.
            return SpriteList.FirstOrDefault(s => s && s.name == spriteName);
        }

        public Sprite GetSmallCrystalSpriteName(Index1<PaletteSlot> index1)
        {
            return GetSprite("small_color_crystal_" + Helper.Digit2(index1.Value));
        }

        public Sprite GetDigitSpriteName(int count)
        {
            return GetSprite("small_digits_" + Helper.Digit2(count));
        }
    }
}
