/*
 * Draws ground markers that preview a player character's skill reach while its attack animation
 * plays. Show stores the skill and animator state hash and clears m_bMake. The next Update then
 * calls Run, which chooses marker shapes and scales from the skill data and creates them through
 * Make. Every Update then calls UpdatePosition to move the markers with the owner and its target.
 * When the animator leaves the stored state, or Hide or RemoveAll is called, the markers are
 * destroyed, and nothing is rebuilt until the next Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackRangeIndicator
{
	/// <summary>
	/// Values index arrRangeEffectPrefab, so CIRCLE is slot 0 and BOX is slot 1; MAX sizes the
	/// array.
	/// </summary>
	public enum EAttackRangeIndicatorType
	{
		CIRCLE,
		BOX,
		MAX,
	}
	
	protected class AttackRangeEffect
	{
		public EAttackRangeIndicatorType eType;
		public ETraceType eTraceType;
		public GameObject effectObj;
	}
	
	/// <summary>
	/// Chooses how UpdatePosition places a marker. Values with no case there fall to its default
	/// branch under the owner.
	/// </summary>
	protected enum ETraceType
	{
		NONE,
		ARROW,
		RANGE_ATTACKER,
		RANGE_ATTACKER_ATTACH,
		RANGE_ATTACKER_ATTACH_FORWARD,
		CENTER,
		FORWARD,
		RUSH,
	}
	
	protected Human owner;
	protected Animator animator;
	protected GameObject[] arrRangeEffectPrefab = new GameObject[ (int)EAttackRangeIndicatorType.MAX ];
	protected List<AttackRangeEffect> usingAttackRangeEffect = new List<AttackRangeEffect>();

	/// <summary>
	/// False means Run has not yet been done for the stored skill. Update sets it true before
	/// calling Run, so the build happens once.
	/// </summary>
	protected bool m_bMake = false;
	protected stSkillData m_SkillData;
	/// <summary>
	/// Animator state the markers belong to; 0 turns off the state check in Update.
	/// </summary>
	protected int m_nStateHash;
	
	public AttackRangeIndicator( Human _owner )
	{
		owner = _owner;
		// Only the first animator is watched and used for the forward direction.
		animator = _owner.anim[0];
		
		arrRangeEffectPrefab[0] = MainController.dataMgr.LoadFXGameObject( "fx_attackwarning" );
		arrRangeEffectPrefab[1] = MainController.dataMgr.LoadFXGameObject( "fx_attackwarning01" );
	}
	
	public void Show( stSkillData skilldata, int nStateHash )
	{
		// Skills of any other character class are ignored and leave the current markers in place.
		if (skilldata.m_nCLessID != DataManager.cPlayerCharacter)
		{
			return;
		}

		m_SkillData = skilldata;
		m_nStateHash = nStateHash;
		
		m_bMake = false;
	}

	public void Update()
	{
		if( !m_bMake )
		{
			m_bMake = true;
			Run();
		}
		else
		{
			if( m_nStateHash == 0 )
			{
				return;
			}

			// Compares the current state on layer 0, so any move to another state hides the
			// markers.
			if( animator.GetCurrentAnimatorStateInfo(0).nameHash != m_nStateHash )
			{
				Hide( m_SkillData );
			}
		}

		// Runs on every call, including right after a Hide, when the emptied list makes it do
		// nothing.
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if( owner == null)
		{
			return;
		}
		
		for ( var i = 0 ; i < usingAttackRangeEffect.Count ; i++)
		{
			var effectData = usingAttackRangeEffect[i];
			
			// A NONE marker ends the loop, so markers after it are not moved this frame.
			if( (int)effectData.eTraceType == 0 )
			{
				return;
			}
			
			switch( effectData.eTraceType )
			{
				case ETraceType.ARROW :
				{
					//  forward	
					Vector3 vector3Fwd = animator.transform.forward;
					
					var distance = m_SkillData.nAttackDistance;
					
					Vector3 direction = (vector3Fwd * distance) + owner.transform.position;

					// With a target, the aim turns toward it and is flattened onto the ground
					// plane.
					if (owner.GetTargetObject() != null)
					{
						Vector3 from = owner.transform.position;
						Vector3 to = owner.GetTargetObject().transform.position;

						Vector3 diff = to - from;
						diff.Normalize();
						to.y = to.y + 2.0f;

						direction = (diff * distance) + owner.transform.position;
						direction = owner.GetArrowTargetPos(direction);

						direction.y += 2.0f;

						diff.y = 0.0f;
						vector3Fwd = diff;
					}

					//  rotation
					Vector3 vecSide = Vector3.Cross( vector3Fwd, Vector3.up);
					Vector3 normalized = vector3Fwd;
				
					if(i == 1)
					{
						normalized = vector3Fwd + (vecSide * 0.5f);
						normalized.Normalize();
					}
					else if(i == 2)
					{
						normalized = vector3Fwd - (vecSide * 0.5f);
						normalized.Normalize();
					}
					else if(i == 3)
					{
						normalized = vector3Fwd + vecSide;
						normalized.Normalize();
					}
					else if(i == 4)
					{
						normalized = vector3Fwd - vecSide;
						normalized.Normalize();
					}
					
					direction = (normalized * distance) + owner.transform.position;
					direction = owner.GetArrowTargetPos(direction);
					direction.y = 1.0f;
					
					// The box is centred halfway along its reach, so a distance of 20 puts its
					// centre 10 ahead of the owner.
					var pos = owner.transform.position + (normalized * (m_SkillData.nAttackDistance / 2) );
					pos.y = 1.0f;

					// Without a play scene the marker stays at height 1; with one, it floats 0.5
					// above the ground at that point.
					if( MainController.Instance.GetGamePlayScene() != null )
					{
						float fHeight = MainController.Instance.GetGamePlayScene().GetHeight(pos);
						pos.y = fHeight + 0.5f;
					}
				
					effectData.effectObj.transform.position = pos;
					effectData.effectObj.transform.rotation = Quaternion.LookRotation( normalized );
				}
				break;

				case ETraceType.RANGE_ATTACKER :
				{
					//  forward	
					Vector3 vector3Fwd = animator.transform.forward;
					
					// The circle is centred at the full attack distance straight ahead, not
					// halfway.
					var pos = owner.transform.position + ( vector3Fwd * (float)m_SkillData.nAttackDistance );
					pos.y = 1.0f;
					
					if( MainController.Instance.GetGamePlayScene() != null )
					{
						float fHeight = MainController.Instance.GetGamePlayScene().GetHeight(pos);
						pos.y = fHeight + 0.5f;
					}

					effectData.effectObj.transform.position = pos;
					effectData.effectObj.transform.rotation = Quaternion.LookRotation( vector3Fwd );
				}
				break;

				case ETraceType.FORWARD :
				{
					// Centred on the owner's weapon centre for the attack distance; no rotation is
					// set.
					Vector3 pos = owner.GetWeaponCenter(m_SkillData.nAttackDistance);

					pos.y = 1.0f;

					if( MainController.Instance.GetGamePlayScene() != null )
					{
						float fHeight = MainController.Instance.GetGamePlayScene().GetHeight(pos);
						pos.y = fHeight + 0.5f;
					}

					effectData.effectObj.transform.position = pos;
				}
				break;

				case ETraceType.RUSH :
				{
					Vector3 fwd = owner.transform.forward;

					if (owner.GetTargetObject() != null)
					{
						fwd = (owner.GetTargetObject().transform.position - owner.transform.position);
					}

					fwd.y = 0.0f;
					fwd.Normalize();

					// The rush box is centred at half the move length, toward the target when
					// there is one.
					Vector3 pos = owner.transform.position + ( fwd * (float)(m_SkillData.fMoveLen/2.0f) );
					pos.y = 1.0f;

					if( MainController.Instance.GetGamePlayScene() != null )
					{
						float fHeight = MainController.Instance.GetGamePlayScene().GetHeight(pos);
						pos.y = fHeight + 0.5f;
					}

					effectData.effectObj.transform.position = pos;
					effectData.effectObj.transform.rotation = Quaternion.LookRotation( fwd );
				}
				break;

				default :
				{
					// CENTER and any other trace types sit under the owner.
					var pos = owner.transform.position;
					pos.y = 1.0f;

					if( MainController.Instance.GetGamePlayScene() != null )
					{
						float fHeight = MainController.Instance.GetGamePlayScene().GetHeight(pos);
						pos.y = fHeight + 0.5f;
					}
				
					effectData.effectObj.transform.position = pos;
				}
				break;
			}
		}
	}

	public void Hide( stSkillData skilldata)
	{
		// A hide for a skill with a different positive attack distance is ignored, so it cannot
		// clear another skill's markers. A distance of 0 always clears.
		if( (skilldata.nAttackDistance > 0) && skilldata.nAttackDistance != m_SkillData.nAttackDistance )
		{
			return;
		}

		RemoveAll();
	}

	public void RemoveAll()
	{
		m_bMake = false;
		m_nStateHash = 0;
		
		// Zeroing the stored distance makes the next Run return early, so Update does not rebuild
		// the markers.
		m_SkillData.nAttackDistance = 0;

		for ( int i = 0 ; i < usingAttackRangeEffect.Count ; i++)
		{
			if( usingAttackRangeEffect[i].effectObj != null )
			{
				UnityEngine.Object.Destroy( usingAttackRangeEffect[i].effectObj );
				usingAttackRangeEffect[i].effectObj = null;
			}
		}
		
		usingAttackRangeEffect.Clear();
	}
	
	private AttackRangeEffect Make(EAttackRangeIndicatorType type, ETraceType eTraceType)
	{
		var effectData = new AttackRangeEffect();
		effectData.eType = type;
		effectData.eTraceType = eTraceType;
		
		// The prefab is chosen by its type slot and placed at the owner with the owner's rotation
		// until UpdatePosition moves it.
		effectData.effectObj = UnityEngine.Object.Instantiate( arrRangeEffectPrefab[ (int) type], Vector3.zero, Quaternion.identity ) as GameObject;
		effectData.effectObj.transform.position = owner.transform.position;
		effectData.effectObj.transform.rotation = owner.transform.rotation;
		
		usingAttackRangeEffect.Add(effectData);
		
		return effectData;
	}

	public void Run()
	{
		// No reach means no markers; this is also the state right after RemoveAll.
		if( m_SkillData.nAttackDistance <= 0 )
		{
			return;
		}

		// For skills with a range code, only the RANGE, RANGE_ATTACH and RANGE_ATTACH_FORWARD
		// attack types get a marker; other attack types get none.
		if( m_SkillData.nAttackDistance > 0 && !string.IsNullOrEmpty( m_SkillData.m_strRangeCode ) && m_SkillData.m_strRangeCode != "NONE" )
		{
			if( m_SkillData.nAttackType == DataManager.GetStringDefine("RANGE") )
			{
				if( !string.IsNullOrEmpty( m_SkillData.strFXArrow ) && m_SkillData.strFXArrow != "NONE" )
				{
					// A RANGE skill with an arrow effect gets one box, scaled radius-wide and
					// distance-long on top of the prefab's own scale.
					var effectData = Make( EAttackRangeIndicatorType.BOX, ETraceType.ARROW);
					var localScale = effectData.effectObj.transform.localScale;
					localScale.x = localScale.x * m_SkillData.nAttackRadius;
					localScale.z = localScale.z * m_SkillData.nAttackDistance;
					localScale.y = localScale.y * 1.0f;
					effectData.effectObj.transform.localScale = localScale;
				}
				else
				{
					var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.RANGE_ATTACKER);
					var localScale = effectData.effectObj.transform.localScale;
					// Circles use the diameter, capped at 60: radius 12 gives 24, and radius 40
					// gives 60.
					float fRange = (m_SkillData.nAttackRadius * 2.0f);
		
					if(fRange > 60.0f)
					{
						fRange = 60;
					}
				
					localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
					effectData.effectObj.transform.localScale = localScale;
				}
			}
			else if( m_SkillData.nAttackType == DataManager.GetStringDefine("RANGE_ATTACH") )
			{
				var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.RANGE_ATTACKER);
				var localScale = effectData.effectObj.transform.localScale;
				float fRange = (m_SkillData.nAttackRadius * 2.0f);
	
				if(fRange > 60.0f)
				{
					fRange = 60;
				}
			
				localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
				effectData.effectObj.transform.localScale = localScale;
			}
			else if( m_SkillData.nAttackType == DataManager.GetStringDefine("RANGE_ATTACH_FORWARD") )
			{
				var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.RANGE_ATTACKER);
				var localScale = effectData.effectObj.transform.localScale;
				float fRange = (m_SkillData.nAttackRadius * 2.0f);

				if(fRange > 60.0f)
				{
					fRange = 60;
				}

				localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
				effectData.effectObj.transform.localScale = localScale;
			}
		}
		else if( m_SkillData.nAttackDistance > 0 && (m_SkillData.strFXArrow.Length > 0 && m_SkillData.strFXArrow != "NONE") )
		{
		    int nWayCount = 1;

		    // EF_WAY_CNT sets how many arrow boxes are made, at least 1. UpdatePosition fans them
		    // by list index, so 3 ways show one straight box and one about 26.6 degrees to each
		    // side.
		    int nWayCnt = (int)DataManager.GetSkillEffect( m_SkillData, DataManager.GetStringDefine("EF_WAY_CNT"));
		    if( nWayCnt > 0 )
		    {
		        nWayCount = nWayCnt;
		    }

            for( int i = 0 ; i < nWayCount; ++i )
            {
                var effectData = Make( EAttackRangeIndicatorType.BOX, ETraceType.ARROW);
                var localScale = effectData.effectObj.transform.localScale;
                localScale.x = localScale.x * m_SkillData.nAttackRadius;
                localScale.z = localScale.z * m_SkillData.nAttackDistance;
                localScale.y = localScale.y * 1.0f;
                effectData.effectObj.transform.localScale = localScale;
            }
		}
		else if( m_SkillData.fMoveLen > 10.0f)
		{
			var effectData = Make( EAttackRangeIndicatorType.BOX, ETraceType.RUSH);
			var localScale = effectData.effectObj.transform.localScale;
			localScale.x = localScale.x * m_SkillData.nAttackRadius;
			localScale.z = localScale.z * m_SkillData.fMoveLen;
			localScale.y = localScale.y * 1.0f;
			effectData.effectObj.transform.localScale = localScale;
		}
		else if( m_SkillData.nAttackType == DataManager.GetStringDefine("CENTER") )
		{
			var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.CENTER);
			var localScale = effectData.effectObj.transform.localScale;
			// CENTER circles scale by four times the radius, so radius 10 gives 40; the result is
			// still capped at 60.
			float fRange = (m_SkillData.nAttackRadius * 4.0f);

			if(fRange > 60.0f)
			{
				fRange = 60;
			}

			localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
			effectData.effectObj.transform.localScale = localScale;
		}
		else if( m_SkillData.nAttackType == DataManager.GetStringDefine("ALL") )
		{
			var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.CENTER);
			var localScale = effectData.effectObj.transform.localScale;
			// ALL skills always use the full 60.
			float fRange = 60.0f;

			localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
			effectData.effectObj.transform.localScale = localScale;
		}
		else
		{
			var effectData = Make( EAttackRangeIndicatorType.CIRCLE, ETraceType.FORWARD);
			var localScale = effectData.effectObj.transform.localScale;
			float fRange = (m_SkillData.nAttackRadius * 2.0f);

			if(fRange > 60.0f)
			{
				fRange = 60;
			}

			localScale.Scale( new Vector3( fRange, 1.0f , fRange ) );
			effectData.effectObj.transform.localScale = localScale;
		}
		
		// Positions the new markers at once, instead of leaving them at the owner until the next
		// Update.
		UpdatePosition();
	}
}
