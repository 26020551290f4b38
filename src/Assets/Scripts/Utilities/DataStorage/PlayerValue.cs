/*
 * Typed player settings kept in PlayerPrefs under a key name: every read of Value loads from
 * PlayerPrefs, and every write saves and then calls the change callback with the old and new
 * values. Subclasses supply load and save for int, float and string, passing the default so it is
 * returned when the key is absent.
 */
using System;
using UnityEngine;

public abstract class PlayerValue<T>
{
    protected string m_Name;
    protected T m_DefaultValue;

    public Action<T, T> OnChangeCB = null;

    public PlayerValue(string name, T defaultValue)
    {
        m_Name = name;
        m_DefaultValue = defaultValue;
    }

    public string Name
    {
        get { return m_Name; }
    }

    public T Value
    {
        get
        {
            return load();
        }
        set
        {
            // The old value is read before saving so the callback gets both values; it fires on
            // every set, even when the value is unchanged.
            T oldValue = load();
            save(value);

            if (OnChangeCB != null)
            {
                OnChangeCB(oldValue, value);
            }
        }
    }

    public void reset()
    {
        // Goes through the Value setter, so a reset also saves the default and fires OnChangeCB.
        Value = m_DefaultValue;
    }

    public override string ToString()
    {
        T value = Value;
        return value == null ? string.Empty : value.ToString();
    }

    protected abstract T load();
    protected abstract void save(T value);
}

public class PlayerIntValue : PlayerValue<int>
{
    public PlayerIntValue(string name, int defaultValue) : base(name, defaultValue) { }

    protected override int load()
    {
        return PlayerPrefs.GetInt(m_Name, m_DefaultValue);
    }

    protected override void save(int value)
    {
        PlayerPrefs.SetInt(m_Name, value);
    }
}

public class PlayerFloatValue : PlayerValue<float>
{
    public PlayerFloatValue(string name, float defaultValue) : base(name, defaultValue) { }

    protected override float load()
    {
        return PlayerPrefs.GetFloat(m_Name, m_DefaultValue);
    }

    protected override void save(float value)
    {
        PlayerPrefs.SetFloat(m_Name, value);
    }
}

public class PlayerStringValue : PlayerValue<string>
{
    public PlayerStringValue(string name, string defaultValue) : base(name, defaultValue) { }

    protected override string load()
    {
        return PlayerPrefs.GetString(m_Name, m_DefaultValue);
    }

    protected override void save(string value)
    {
        PlayerPrefs.SetString(m_Name, value);
    }
}
