/*
 * Accumulates percentage bonuses from two kinds of skill: PSkillCon takes a numeric type code,
 * while ESkillCon reads its code from a master-data detail row. Bonuses are only ever added, so
 * each skill must be applied once; calling again stacks the rate. Several totals keep a P share
 * and an E share beside the combined value, and per-hero and per-type bonuses sit in dictionaries
 * that GetMyAtkUpRate and GetMyCostDownRate read.
 */
using UnityEngine;
using System.Numerics;

using System.Collections.Generic;
public class UpRateSkill : MonoBehaviour
{
	public float allAtkUpRate=0;
	public float allCostDownRate=0;

	/// <summary>
	/// Each val and money total is the sum of both callers; its P and E fields record how much of
	/// it came from PSkillCon and ESkillCon respectively.
	/// </summary>
	public float valAtkUpRate=0;
	public float valAtkUpRateP=0;
	public float valAtkUpRateE=0;

	public int valCriUpRate=0;
	public int valCriUpRateP=0;
	public int valCriUpRateE=0;

	public float valCriDamUpRate=0;
	public float valCriDamUpRateP=0;
	public float valCriDamUpRateE=0;

	public float moneyUpRate=0;
	public float moneyUpRateP=0;
	public float moneyUpRateE=0;

	public Dictionary<int ,float> heroAtkUpRate = new Dictionary<int ,float>();
	public Dictionary<int, float> typeAtkUpRate = new Dictionary<int, float>();
	public Dictionary<int, float> typeCostDownRate = new Dictionary<int, float>();

	/// <summary>
	/// Unknown type codes are ignored; type 1 adds to the hero's own id.
	/// </summary>
	public void PSkillCon(int id, int type, int rate){
		switch(type){
		case 1:
			AtkUpRateUpdate(id,rate);
			break;
		case 2:
			valAtkUpRate += rate;
			valAtkUpRateP += rate;
			break;
		case 3:
			allAtkUpRate += rate;
			break;
		case 4:
			valCriUpRate += rate;
			valCriUpRateP += rate;
			break;
		case 5:
			valCriDamUpRate += rate;
			valCriDamUpRateP += rate;
			break;
		case 6:
			moneyUpRate += rate;
			moneyUpRateP += rate;
			break;
		}
	}

	public void ESkillCon(int id, string[] detail, float rate){
		// int.Parse throws FormatException on a non-numeric field; codes 7, 8 to 10, 13 and
		// anything above 16 change nothing.
		int valueType = int.Parse(detail[GameDefines.MasterData.ESkillDType]);
		switch(valueType){
		case 1:
			AtkUpRateUpdate(id,rate);
			break;
		case 2:
			AtkUpRateUpdate(int.Parse(detail[GameDefines.MasterData.ESkillDTarget1]),rate);
			break;
		case 3:
			AtkUpRateUpdate(int.Parse(detail[GameDefines.MasterData.ESkillDTarget1]),rate);
			AtkUpRateUpdate(int.Parse(detail[GameDefines.MasterData.ESkillDTarget2]),rate);
			break;
		case 4:
			TypeAtkUpRateUpdate(int.Parse(detail[GameDefines.MasterData.ESkillDTarget1]),rate);
			break;
		case 5:
			allAtkUpRate += rate;
			break;
		case 6:
			valAtkUpRate += rate;
			valAtkUpRateE += rate;
			break;
		case 7:
			// 削除
			break;
		case 11:
			// Crit chance is an int, so a fractional rate is truncated, e.g. 2.5 adds 2.
			valCriUpRate += (int)rate;
			valCriUpRateE += (int)rate;
			break;
		case 12:
			valCriDamUpRate += rate;
			valCriDamUpRateE += rate;
			break;
		case 14:
			TypeCostDownRateUpdate(int.Parse(detail[GameDefines.MasterData.ESkillDTarget1]),rate);
			break;
		case 15:
			allCostDownRate += rate;
			break;
		case 16:
			moneyUpRate += rate;
			moneyUpRateE += rate;
			break;
		}
	}

	/// <summary>
	/// Creates the entry on first use and adds to it afterwards; the two type helpers below keep
	/// the same rule.
	/// </summary>
	private void AtkUpRateUpdate(int id, float rate)
	{
		if(heroAtkUpRate.ContainsKey(id))
		{
			heroAtkUpRate[id]+=rate;
		}
		else
		{ 
			heroAtkUpRate.Add(id,rate);
		} 
	}
	private void TypeAtkUpRateUpdate(int type, float rate)
	{
		if(typeAtkUpRate.ContainsKey(type))
		{
			typeAtkUpRate[type]+=rate;
		}
		else
		{ 
			typeAtkUpRate.Add(type,rate);
		} 
	}
	private void TypeCostDownRateUpdate(int type, float rate)
	{
		if(typeCostDownRate.ContainsKey(type))
		{
			typeCostDownRate[type]+=rate;
		}
		else
		{ 
			typeCostDownRate.Add(type,rate);
		} 
	}


	/// <summary>
	/// Sums the global, hero and type bonuses, with a missing key counting as 0. Example: all 10,
	/// hero 20, type 5 gives 35.
	/// </summary>
	public float GetMyAtkUpRate(int id, int type){
		float rate=0;
		rate+= allAtkUpRate;
		if(heroAtkUpRate.ContainsKey(id)){
			rate+= heroAtkUpRate[id];
		}
		if(typeAtkUpRate.ContainsKey(type)){
			rate+= typeAtkUpRate[type];
		}
		return rate;
	}

	public float GetMyCostDownRate(int type){
		float rate=0;
		rate+= allCostDownRate;
		if(typeCostDownRate.ContainsKey(type)){
			rate+= typeCostDownRate[type];
		}
		return rate;
	}


}
