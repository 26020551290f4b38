using UnityEngine;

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
