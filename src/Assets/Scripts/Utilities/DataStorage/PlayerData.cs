/*
 * Wraps one value that loads itself lazily from a named file through GameDataStorage and writes
 * itself back on save. Only the value is serialized, and missing stored data falls back to the
 * default.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData<T>
{
    bool m_Loaded = false;
    [SerializeField]
    private T m_Value;
    protected T m_DefaultValue;
    protected string m_Name;

    public PlayerData(string name, T defaultValue)
	{
        m_Name = name;
        m_DefaultValue = defaultValue;
	}

    public T Value
    {
        get
        {
            if (!m_Loaded)
            {
                load();
                m_Loaded = true;
            }
            return m_Value;
        }
        // Marking the value as loaded stops a later read from overwriting it with the stored copy.
        set
        {
            m_Value = value;
            m_Loaded = true;
        }
    }

    void load()
    {
        // The whole wrapper is deserialized, but only its m_Value field comes from the file.
        PlayerData<T> res = GameDataStorage.LoadFromFile<PlayerData<T>>(m_Name);
        if(res != null && res.m_Value != null)
        {
            m_Value = res.m_Value;
        }
        else
        {
            m_Value = m_DefaultValue;
        }
    }

    public void save()
    {
        GameDataStorage.SaveToFile<PlayerData<T>>(m_Name, this);
    }
}
