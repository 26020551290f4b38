/*
 * Wraps a button that shows a price held in a PlayerIntValue and forwards clicks to the callback
 * given to init. A click goes to ManuallyOnClick when it is set, otherwise to act unless Suspended
 * is true. act calls the callback directly and ignores both checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PricedAction : MonoBehaviour
{
    [SerializeField] private Text m_PriceText;

    private PlayerIntValue m_Price;

    private Action<PricedAction> m_OnClickCallback;


    public int Price {
        get { return m_Price.Value; }
        set { 
            // Writes through to the shared PlayerIntValue, then refreshes the label if one is
            // assigned.
            m_Price.Value = value;

            if (m_PriceText)
                m_PriceText.text = m_Price.ToString();
        }
    }

    public Action<PricedAction> ManuallyOnClick {
        get;
        set;
    }

    public bool Suspended {
        get;
        set;
    }

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    public void init(PlayerIntValue price, Action<PricedAction> onClickCallback)
    {
        m_Price = price;

        if (m_PriceText)
            m_PriceText.text = m_Price.ToString();

        m_OnClickCallback = onClickCallback;
    
        // The override and the suspension are cleared only at this tutorial status. Otherwise the
        // values set earlier survive init.
        if (PlayerData.m_TutorialStatus.Value == -1)
        {
            Suspended = false;
            ManuallyOnClick = null;
        }
    }

    private void onClick()
    {
        if (ManuallyOnClick != null)
        {
            ManuallyOnClick(this); 
        }
        else if (!Suspended)
        {
            act();
        }
    }

    public void act()
    {
        if (m_OnClickCallback != null)
        {
            m_OnClickCallback(this);
        }
    }
}
