/*
 * Wraps one persisted setting of type T behind a cached Value property, with two storage back
 * ends: Unity PlayerPrefs under a string key, and a text file at a path. Subclasses supply Get,
 * Set and Exist, and setting Value updates the cache and writes to storage at once. InitDefault
 * must run before Value is read: it loads the stored value if one exists and otherwise writes the
 * default, and until then the cache holds default(T). Reset removes the stored entry but leaves
 * the cached value as it was.
 */
namespace GameLogic
{
    using System.IO;
    using UnityEngine;

    public abstract class SettingsValue<T>
    {
        /// <summary>
        /// Cached copy of the setting; reading Value never touches storage, so outside changes to
        /// the key or file are only seen after InitDefault runs again.
        /// </summary>
        private T Value2;

        public T Value
        {
            get
            {
                return this.Value2;
            }

            set
            {
                this.Value2 = value;
                this.Set(value);
            }
        }

        protected abstract T Get();

        protected abstract void Set(T value);

        protected abstract bool Exist();

        public abstract void Reset();

        /// <summary>
        /// Example: with nothing stored, InitDefault(5) caches 5 and writes it, so a later
        /// InitDefault(7) reads back 5, not 7.
        /// </summary>
        public void InitDefault(T defaultValue)
        {
            if (this.Exist())
            {
                this.Value2 = this.Get();
            }
            else
            {
                this.Value2 = defaultValue;
                this.Set(defaultValue);
            }
        }
    }

    public abstract class PlayerPrefsValue<T> : SettingsValue<T>
    {
        protected readonly string Param;

        protected PlayerPrefsValue(string param)
        {
            this.Param = param;
        }

        protected override bool Exist()
        {
            return PlayerPrefs.HasKey(this.Param);
        }

        public override void Reset()
        {
            PlayerPrefs.DeleteKey(this.Param);
        }
    }

    public abstract class FileValue<T> : SettingsValue<T>
    {
        private readonly string FilePath;

        protected FileValue(
            string filePath)
        {
            this.FilePath = filePath;
        }

        protected override T Get()
        {
            // ReadAllText throws if the file is missing; InitDefault only calls Get after Exist
            // has returned true.
            return this.Deserialize(File.ReadAllText(this.FilePath));
        }

        protected override void Set(T value)
        {
            File.WriteAllText(this.FilePath, this.Serialize(value));
        }

        protected abstract string Serialize(T value);

        protected abstract T Deserialize(string value);

        protected override bool Exist()
        {
            return File.Exists(this.FilePath);
        }

        public override void Reset()
        {
            File.Delete(this.FilePath);
        }
    }

    public class StringFileValue : FileValue<string>
    {
        public StringFileValue(string filePath) : base(filePath)
        {
        }

        protected override string Serialize(string value)
        {
            return value;
        }

        protected override string Deserialize(string value)
        {
            return value;
        }
    }

    public class IntFileValue : FileValue<int>
    {
        public IntFileValue(string filePath) : base(filePath)
        {
        }

        protected override string Serialize(int value)
        {
            return value.ToString();
        }

        protected override int Deserialize(string value)
        {
            // int.Parse throws on text that is not a whole number, such as an empty or hand-edited
            // file.
            return int.Parse(value);
        }
    }

    public class BoolFileValue : FileValue<bool>
    {
        public BoolFileValue(string filePath) : base(filePath)
        {
        }

        protected override string Serialize(bool value)
        {
            // Writes True or False, which bool.Parse reads back without regard to case.
            return value.ToString();
        }

        protected override bool Deserialize(string value)
        {
            return bool.Parse(value);
        }
    }

    public class FloatFileValue : FileValue<float>
    {
        public FloatFileValue(string filePath) : base(filePath)
        {
        }

        protected override string Serialize(float value)
        {
            return value.ToString();
        }

        protected override float Deserialize(string value)
        {
            return float.Parse(value);
        }
    }

    public class StringPlayerPrefsValue : PlayerPrefsValue<string>
    {
        /// <summary>
        /// Holds the same key that was passed to the base constructor and hides the base field, so
        /// Get and Set in this class read this copy.
        /// </summary>
        private readonly string Param;

        public StringPlayerPrefsValue(string param) : base(param)
        {
            this.Param = param;
        }

        protected override string Get()
        {
            return PlayerPrefs.GetString(this.Param);
        }

        protected override void Set(string value)
        {
            PlayerPrefs.SetString(this.Param, value);
        }
    }

    public class IntPlayerPrefsValue : PlayerPrefsValue<int>
    {
        public IntPlayerPrefsValue(string param) : base(param)
        {
        }

        protected override int Get()
        {
            return PlayerPrefs.GetInt(this.Param);
        }

        protected override void Set(int value)
        {
            PlayerPrefs.SetInt(this.Param, value);
        }
    }

    public class FloatPlayerPrefsValue : PlayerPrefsValue<float>
    {
        public FloatPlayerPrefsValue(string param) : base(param)
        {
        }

        protected override float Get()
        {
            return PlayerPrefs.GetFloat(this.Param);
        }

        protected override void Set(float value)
        {
            PlayerPrefs.SetFloat(this.Param, value);
        }
    }

    public class BoolPlayerPrefsValue : PlayerPrefsValue<bool>
    {
        public BoolPlayerPrefsValue(string param) : base(param)
        {
        }

        protected override bool Get()
        {
            // Stored as an int: any nonzero value reads as true, and Set writes only 1 or 0.
            return PlayerPrefs.GetInt(this.Param) != 0;
        }

        protected override void Set(bool value)
        {
            PlayerPrefs.SetInt(this.Param, value ? 1 : 0);
        }
    }
}
