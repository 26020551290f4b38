/*
 * Read-only description of a purchasable product: its store id, its product type and the callback
 * that IAPManager runs when a purchase matches this id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPProduct
{
	public string Id
	{
		get
		{
			return m_Id;
		}
	}

	public ProductType Type
	{
		get
		{
			return m_Type;
		}
	}

	public System.Action OnPurchase
	{
		get
		{
			return m_OnPurchase;
		}
	}

	public IAPProduct(string id, ProductType type, System.Action onPurchase)
	{
		m_Id = id;
		m_Type = type;
		m_OnPurchase = onPurchase;
	}

	private string m_Id;
	private ProductType m_Type;
	private System.Action m_OnPurchase;
}
