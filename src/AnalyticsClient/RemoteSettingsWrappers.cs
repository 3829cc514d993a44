/*
 * Wraps Unity RemoteSettings keys as typed settings that always hold a usable value. Each setting
 * starts at its default, and Refresh replaces the value with the remote one only when
 * RemoteSettings has the key. Each typed subclass calls the matching RemoteSettings getter, with
 * the default as fallback. Callers read Value, which stays at the default until a refresh finds
 * the key.
 */
using System;
using UnityEngine;

namespace AnalyticsClient
{
    /// <summary>
    /// Base class for remote settings. Inherited by the abstract RemoteSetting&lt;T&gt;.
    /// </summary>
    public abstract class RemoteSettingBase
    {
        public abstract void Refresh();
    }

    /// <summary>
    /// Wrapper for remote settings, enabling us to work with default values and type safety
    /// </summary>
    /// <typeparam name="T">Type of setting.</typeparam>
    public abstract class RemoteSetting<T> : RemoteSettingBase
    {
        public RemoteSetting(string key, T defaultValue)
        {
            this.Key = key;
            // The value starts out equal to the default, so reading Value before any Refresh is
            // valid.
            _value = this.DefaultValue = defaultValue;
        }

        protected abstract T GetRemoteSetting();

        // Simply taking our remote setting, no need for overriding
        public override void Refresh()
        {
            // A missing key leaves the current value alone, so a value fetched on an earlier
            // refresh is kept rather than reset to the default.
            if (RemoteSettings.HasKey(Key))
            {
                _value = GetRemoteSetting();
                Debug.Log(string.Format("Remote Settings, key: '{0}' has value: '{1}'", Key, Value.ToString()));
            }
            else
            {
                Debug.Log("Remote Settings, key not found: " + Key);
            }
        }

        public T Value
        {
            get { return _value; }
        }

        public string Key;
        public T DefaultValue;
        private T _value;
    }

    public class RemoteSettingBool : RemoteSetting<bool>
    {
        public RemoteSettingBool(string key, bool defaultValue) : base(key, defaultValue)
        {
        }

        protected override bool GetRemoteSetting()
        {
            // DefaultValue is the fallback handed to RemoteSettings; Refresh has already checked
            // that the key exists.
            return RemoteSettings.GetBool(Key, DefaultValue);
        }
    }

    public class RemoteSettingInt : RemoteSetting<int>
    {
        public RemoteSettingInt(string key, int defaultValue) : base(key, defaultValue)
        {
        }

        protected override int GetRemoteSetting()
        {
            return RemoteSettings.GetInt(Key, DefaultValue);
        }
    }

    public class RemoteSettingFloat : RemoteSetting<float>
    {
        public RemoteSettingFloat(string key, float defaultValue) : base(key, defaultValue)
        {
        }

        protected override float GetRemoteSetting()
        {
            return RemoteSettings.GetFloat(Key, DefaultValue);
        }
    }

    public class RemoteSettingString : RemoteSetting<string>
    {
        public RemoteSettingString(string key, string defaultValue) : base(key, defaultValue)
        {
        }

        protected override string GetRemoteSetting()
        {
            return RemoteSettings.GetString(Key, DefaultValue);
        }
    }
}
