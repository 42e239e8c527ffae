using UnityEngine;

public class MoneyCounter : MonoBehaviour {

	public TextMesh points;
	
	private int money;
	

	// Use this for initialization
	void Start () {
		// Loads the saved money into Money.GameMoney at start. Later changes are picked up each
		// frame.
		int p = money = Money.GameMoney = PlayerPrefs.GetInt("Money",0);
		SetMoneyText(p);
	}
	
	// Update is called once per frame
	void Update () {
	if(money != Money.GameMoney)
		{
			SetMoneyText(money = Money.GameMoney);
		}
	}

	void SetMoneyText (int m)
	{
        // Pads to seven digits. For example, 350 shows as "0000350".
        points.text = m.ToString("0000000");
	}
}
