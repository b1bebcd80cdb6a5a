using System.Numerics;

/// <summary>
/// なかまの基礎値 (召喚した枠で決まる).
/// </summary>
public class UnitBaseParam
{
	/// <summary> Lv1の攻撃力. </summary>
	public BigInteger baseAtk;
	/// <summary> Lv1からの強化費用. </summary>
	public BigInteger baseNeedMoney;
}
