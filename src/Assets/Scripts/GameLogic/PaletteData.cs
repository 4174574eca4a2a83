/*
 * Holds one color per palette slot, loaded from a text file through IResourceLoader when
 * constructed and rewritten whole on every SetColor. Each line reads "paletteSlot<index> r g b".
 * Load expects the slots in the same order that Save writes them, and alpha is always 1.
 */
using System;
using System.IO;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class PaletteData
    {
        public const string PaletteFileName = "palette.txt";

        private const string PaletteSlotToken = "paletteSlot";

        private readonly IResourceLoader ResourceLoader;

        private Array1<PaletteSlot, Color> Color;

        private readonly string Path;

        public PaletteData(IResourceLoader resourceLoader, string path)
        {
            ResourceLoader = resourceLoader;
            // The array is sized by a new PaletteSlot instance.
            Color = new Array1<PaletteSlot, Color>(new PaletteSlot());
            Path = path;
            Load();
        }

        public Color GetColor(Index1<PaletteSlot> index1)
        {
            return Color.Get(index1);
        }

        public void SetColor(Index1<PaletteSlot> index1, Color color)
        {
            Color.Set(index1, color);
            Save();
        }

        private void Load()
        {
            var xml = ResourceLoader.ReadAllText(Path);
            var reader = new StringParser(xml);
            foreach (var index in Color.TraverseIndex())
            {
                // The token for each slot must match what Save writes, for example "paletteSlot2"
                // for index 2.
                reader.ReadString(string.Format("{0}{1}", PaletteSlotToken, index));
                var r = reader.ReadFloat();
                var g = reader.ReadFloat();
                var b = reader.ReadFloat();
                Color.Set(index, new UnityEngine.Color(r, g, b, 1f));
            }
        }

        public void Save()
        {
            // The invariant culture writes floats with '.' whatever the device locale is.
            var writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            foreach (var set in Color.TraverseWithIndex())
            {
                writer.WriteLine("{0}{1} {2} {3} {4}", PaletteSlotToken, set.Index, set.Object.r, set.Object.g, set.Object.b);
            }
            writer.Close();
            ResourceLoader.WriteAllText(Path, writer.ToString());
        }
    }
}
