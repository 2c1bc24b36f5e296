/*
 * Waiting popup shown during a purchase. Its text comes from GlobalsVariables.PurchaseString,
 * which is then cleared so the next open falls back to PURCHASSING.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class ShopPurchasePopup : MonoBehaviour
{
	public Text PointText;
	public Text BuyText;

	public int m_pointCount;
	public float m_timer;


	void Awake()
	{
		BuyText.text = string.IsNullOrEmpty(GlobalsVariables.PurchaseString) ? "PURCHASSING" : GlobalsVariables.PurchaseString;
		GlobalsVariables.PurchaseString = string.Empty;
	}

	void Update()
	{
		m_timer -= Time.deltaTime;
		if (m_timer < 0f)
		{
			m_timer = 0.35f;
			// The dots cycle through 1, 2, 3, 4, 5 and 0 every 0.35 s.
			m_pointCount = (m_pointCount + 1) % 6;
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < m_pointCount; i++)
			{
				builder.Append(".");
			}

			PointText.text = builder.ToString();
		}
	}

}
