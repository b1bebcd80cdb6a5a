/*
 * Plays skill visual effects on the battle screen. Start looks up the effect canvases, the boss
 * and the unit, so it has to run before UseSkill. UseSkill picks up to five prefabs and their
 * positions from the skill type. It then instantiates each one under its canvas and fires its
 * Animator trigger. EndSkill later finds some of those instances by name and fires "End" on them.
 * The effect and position fields are scratch state that each call overwrites.
 */
using UnityEngine;

public class SkillEffect : Token {

	public enum EFFECT_TYPE{

		RAY_OF_LAST = 0,	// 最後の紋章
		ETERNAL_FEATHER,	// 永久の羽
		ALL_OF_FORCE,		// 力の全て
		UNIT_STRENGTH,		// ○○強化
		GOLD_UP,			// 金欲強化
	}

	// ボススクリプト
	private Boss boss;
	// ユニットスクリプト
	private Unit unit;

	private GameObject EffectFrontCanvas; // 手前側
	private GameObject EffectBackCanvas;  // 奥側
	private GameObject EffectFadeCanvas; // ボスを伴うエフェクト
	private GameObject UnitCanvas; // ユニット
	
	private GameObject effect_f_1;
	private GameObject effect_f_2;
	private GameObject effect_b_1;
	private GameObject effect_fade;
	private GameObject effect_unit;

	private Vector3 pos_f_1;
	private Vector3 pos_f_2;
	private Vector3 pos_b_1;
	private Vector3 pos_fade;
	private Vector3 pos_unit;

	private Vector3 scale_unit;
	
	// Use this for initialization
	void Start () {
		EffectFrontCanvas = GameObject.Find("EffectFrontCanvas");
		EffectBackCanvas = GameObject.Find("EffectBackCanvas");
		EffectFadeCanvas = GameObject.Find("EffectFadeCanvas");
		UnitCanvas = GameObject.Find("UnitCanvas");
		boss = GameObject.Find("Boss").GetComponent<Boss>();
		unit = GameObject.Find("valkiry").GetComponent<Unit>();
	}

	/// <summary>
	/// Every field is reset first, so a slot the chosen skill leaves unset stays null and is
	/// skipped below, and positions default to the canvas origin.
	/// </summary>
	public void UseSkill( SkillEffect.EFFECT_TYPE type ){
		effect_f_1 = null;
		effect_f_2 = null;
		effect_b_1 = null;
		effect_fade = null;
		effect_unit  = null;
		pos_f_1    = new Vector3( 0.0f, 0.0f, 0.0f );
		pos_f_2    = new Vector3( 0.0f, 0.0f, 0.0f );
		pos_b_1    = new Vector3( 0.0f, 0.0f, 0.0f );
		pos_fade    = new Vector3( 0.0f, 0.0f, 0.0f );
		pos_unit    = new Vector3( 0.0f, 0.0f, 0.0f );
		scale_unit = new Vector3( 0.0f, 0.0f, 0.0f );
				
		switch( type ){
		case SkillEffect.EFFECT_TYPE.RAY_OF_LAST:
			this.effect_f_1 = GetPrefab ( this.effect_f_1, "Effect/Front/Atk_10000_aura");
			this.effect_f_2 = GetPrefab ( this.effect_f_2, "Effect/Front/Atk_10000_hit");
			this.effect_fade    = GetPrefab ( this.effect_fade,   "Effect/Fade/Cutin");
			// Both the aura and the hit are placed on the boss's local x.
			this.pos_f_1    = new Vector3( boss.localX, 0.0f, 0.0f );
			this.pos_f_2    = new Vector3( boss.localX, 0.0f, 0.0f );
			break;
		case SkillEffect.EFFECT_TYPE.ETERNAL_FEATHER:
			this.effect_f_1 = GetPrefab ( this.effect_f_1, "Effect/Front/Skill_00002");
			this.effect_f_2 = GetPrefab ( this.effect_f_2, "Effect/Front/Cutin_00000_bg");
			this.effect_fade    = GetPrefab ( this.effect_fade,   "Effect/Fade/Cutin");
			this.pos_f_1    = new Vector3( 0.0f, 0.0f, 0.0f );
			break;
		case SkillEffect.EFFECT_TYPE.ALL_OF_FORCE:
			this.effect_f_1 = GetPrefab ( this.effect_f_1, "Effect/Front/Skill_00003");
			// The aura goes into the unit slot, so it is parented to the unit and scaled instead
			// of being placed on the back canvas.
			this.effect_unit  = GetPrefab ( this.effect_b_1, "Effect/Back/Skill_00003_aura");
			this.effect_f_2 = GetPrefab ( this.effect_f_2, "Effect/Front/Cutin_00000_bg");
			this.effect_fade    = GetPrefab ( this.effect_fade,   "Effect/Fade/Cutin");
			// Raised 50 units above the unit's local position.
			this.pos_f_1    = new Vector3( unit.localX, unit.localY + 50.0f, 0.0f );
			this.pos_unit    = new Vector3( 0.0f, 0.3f, 0.0f );
			// Shrinks the clone to one hundredth in x and y; the z scale becomes zero.
			this.scale_unit = new Vector3( 0.01f, 0.01f, 0.0f );
			break;
		case SkillEffect.EFFECT_TYPE.UNIT_STRENGTH:
			this.effect_f_1 = GetPrefab ( this.effect_f_1, "Effect/Front/Cutin_00000_bg");
			this.effect_fade    = GetPrefab ( this.effect_fade,   "Effect/Fade/Cutin");
			break;
		case SkillEffect.EFFECT_TYPE.GOLD_UP:
			this.effect_f_1 = GetPrefab ( this.effect_f_1, "Effect/Front/Skill_00005");
			this.effect_b_1 = GetPrefab ( this.effect_b_1, "Effect/Back/Skill_00005_aura");
			this.effect_f_2 = GetPrefab ( this.effect_f_2, "Effect/Front/Cutin_00000_bg");
			this.effect_fade    = GetPrefab ( this.effect_fade,   "Effect/Fade/Cutin");
			this.pos_f_1    = new Vector3( unit.localX, unit.localY + 50.0f, 0.0f );
			this.pos_b_1    = new Vector3( unit.localX, unit.localY + 50.0f, 0.0f );
			break;
		}
		if(this.effect_f_1 != null){
			// The prefab itself is activated before cloning so the clone starts active; the prefab
			// stays active afterwards.
			this.effect_f_1.SetActive( true );
			GameObject effect = GameObject.Instantiate( this.effect_f_1);
			// Naming the clone after its prefab drops the "(Clone)" suffix Unity adds, and
			// EndSkill relies on that when it looks effects up by name.
			effect.name = this.effect_f_1.name;
			effect.transform.SetParent ( EffectFrontCanvas.transform , false );
			effect.transform.localPosition = new Vector3( this.pos_f_1.x ,this.pos_f_1.y,effect.transform.localPosition.z );
			effect.GetComponent<Animator>().SetTrigger("Play");
		}
		if(this.effect_f_2 != null){
			this.effect_f_2.SetActive( true );
			GameObject effect = GameObject.Instantiate( this.effect_f_2);
			effect.name = this.effect_f_2.name;
			effect.transform.SetParent ( EffectFrontCanvas.transform , false );
			// Only x comes from pos_f_2; y keeps the prefab's own value.
			effect.transform.localPosition = new Vector3( this.pos_f_2.x ,effect.transform.localPosition.y,effect.transform.localPosition.z  );
			effect.GetComponent<Animator>().SetTrigger("Play");
		}
		if(this.effect_b_1 != null){
			this.effect_b_1.SetActive( true );
			GameObject effect = GameObject.Instantiate( this.effect_b_1);
			effect.name = this.effect_b_1.name;
			effect.transform.SetParent ( EffectBackCanvas.transform , false );
			effect.transform.localPosition = new Vector3( this.pos_b_1.x , this.pos_b_1.y ,effect.transform.localPosition.z );
			effect.GetComponent<Animator>().SetTrigger("Play");
		}
		if(this.effect_fade != null){
			this.effect_fade.SetActive( true );
			GameObject effect = GameObject.Instantiate( this.effect_fade);
			effect.name = this.effect_fade.name;
			effect.transform.SetParent ( EffectFadeCanvas.transform , false );
			// No case ever sets pos_fade, so the cut-in always sits at the canvas origin in x and
			// y.
			effect.transform.localPosition = new Vector3( this.pos_fade.x ,this.pos_fade.y,effect.transform.localPosition.z );
			// Each skill selects its own cut-in animation on the shared Cutin prefab.
			switch( type ){
			case SkillEffect.EFFECT_TYPE.RAY_OF_LAST:
				effect.GetComponent<Animator>().SetTrigger("Cutin1");
				break;
			case SkillEffect.EFFECT_TYPE.ETERNAL_FEATHER:
				effect.GetComponent<Animator>().SetTrigger("Cutin2");
				break;
			case SkillEffect.EFFECT_TYPE.ALL_OF_FORCE:
				effect.GetComponent<Animator>().SetTrigger("Cutin5");
				break;
			case SkillEffect.EFFECT_TYPE.UNIT_STRENGTH:
				effect.GetComponent<Animator>().SetTrigger("Cutin4");
				break;
			case SkillEffect.EFFECT_TYPE.GOLD_UP:
				effect.GetComponent<Animator>().SetTrigger("Cutin3");
				break;
			}
		}
		if(this.effect_unit != null){
			this.effect_unit.SetActive( true );
			GameObject effect = GameObject.Instantiate( this.effect_unit);
			effect.name = this.effect_unit.name;
			// Parented to the child named valkiry under UnitCanvas so the aura moves with the
			// unit.
			effect.transform.SetParent ( this.UnitCanvas.transform.Find("valkiry").transform , false );
			effect.transform.localPosition = new Vector3( this.pos_unit.x , this.pos_unit.y, effect.transform.localPosition.z );
			effect.transform.localScale = this.scale_unit;
			effect.GetComponent<Animator>().SetTrigger("Play");
		}
	}


	/// <summary>
	/// Only ETERNAL_FEATHER and ALL_OF_FORCE have anything to stop; the other types do nothing
	/// here.
	/// </summary>
	public void EndSkill(SkillEffect.EFFECT_TYPE type){
		switch( type ){
		case SkillEffect.EFFECT_TYPE.RAY_OF_LAST:
			break;
		case SkillEffect.EFFECT_TYPE.ETERNAL_FEATHER:
			// GameObject.Find returns only an active object with this name, so a deactivated or
			// destroyed effect is skipped; if there are several copies, only one gets the trigger.
			this.effect_f_1 = GameObject.Find("Skill_00002");
			if(this.effect_f_1 != null){
				this.effect_f_1.GetComponent<Animator>().SetTrigger("End");
			}
			break;
		case SkillEffect.EFFECT_TYPE.ALL_OF_FORCE:
			this.effect_f_1 = GameObject.Find("Skill_00003");
			if(this.effect_f_1 != null){
				this.effect_f_1.GetComponent<Animator>().SetTrigger("End");
		     }
			// Found by name anywhere in the scene, even though UseSkill parented it under the
			// unit.
			this.effect_b_1 = GameObject.Find("Skill_00003_aura");
			if(this.effect_b_1 != null){
				this.effect_b_1.GetComponent<Animator>().SetTrigger("End");
		     }
			break;
		case SkillEffect.EFFECT_TYPE.UNIT_STRENGTH:
			break;
		case SkillEffect.EFFECT_TYPE.GOLD_UP:
			break;
			
		}
	}
}
