/*
 * Tracks a color as four per-channel VersionFloat01 values and reports through Changed whether the
 * latest Set changed any channel. ImageGui and TextGui use it to skip redundant color writes.
 */
using UnityEngine;

namespace Utils
{
    public struct VersionColor
    {
        private VersionFloat01 RVersion;
        private VersionFloat01 GVersion;
        private VersionFloat01 BVersion;
        private VersionFloat01 AVersion;

        public bool Changed { get; private set; }

        /// <summary>
        /// Rebuilt from the four channel values on each read.
        /// </summary>
        public Color CurrentValue
        {
            get
            {
                return new Color(RVersion.CurrnetValue, GVersion.CurrnetValue,
                    BVersion.CurrnetValue, AVersion.CurrnetValue);
            }
        }

        public void Set(Color value)
        {
            RVersion = new VersionFloat01();
            GVersion = new VersionFloat01();
            BVersion = new VersionFloat01();
            AVersion = new VersionFloat01();

            RVersion.Set(value.r);
            GVersion.Set(value.g);
            BVersion.Set(value.b);
            AVersion.Set(value.a);

            // A change in any single channel, including alpha alone, marks the whole color as
            // changed.
            Changed = RVersion.Changed || GVersion.Changed ||
                      BVersion.Changed || AVersion.Changed;
        }
    }
}
