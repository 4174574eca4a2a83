/*
 * Collects the folder prefixes used to build resource paths, plus two extension methods that turn
 * one-based indices into asset names: one for a palette slot's panel sprite and one for a puzzle
 * image set's material.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
	public static class PathHelper
    {
        public const string GameplayPrefab = "Gameplay/";
        public const string GameplayColorSprite = "Gameplay/color/";
        public const string PuzzlePrefab = "Puzzle/";
        public const string Frge3dPrefab = "Forge3d/";
        public const string UeToolsPrefab = "UeTools/";
        public const string ParticleIngredientPackPrefab = "Particle Ingredient Pack/";
        public const string GuiPrefab = "Gui/";
        public const string Sound = "Sound/";
        public const string Sprite = "Sprite/";
        public const string Cursor = "Cursor/";
        public const string Font = "Font/";

        public static string GetPanelSpriteName(this Index1<PaletteSlot> index1)
        {
            // Appends the slot value, as formatted by Digit2, to a fixed sprite prefix.
            return "07_panel_colour_" + index1.Value.Digit2();
        }



        static public string GetMaterialName(this Index1<PuzzleImageSetInfo1> index1)
        {
            // Puts the index itself, through its string conversion, between two fixed parts.
            return "puzzleimage" + index1 + "mat";
        }
    }
}
