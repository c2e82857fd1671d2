/*
 * An invisible floor trap that shoots arrows at the main character. Start hides the trap and its
 * start marker, builds a trigger rectangle on the XZ plane from the trap's position and scale, and
 * loads the skill data into the inherited skillData. On each unpaused frame, Update waits out a
 * cooldown from the last shot. It then calls ShotArrow when the main character stands inside the
 * rectangle. ShotArrow spawns one arrow per way and starts a short blink of the trap's renderer,
 * which UpdateShow animates and Update ends.
 */
using UnityEngine;

public class ArrowTrap : Attacker
{
    /// <summary>
    /// Time of the last shot. It starts at 0, so the first shot can come once curTime reaches
    /// m_fDelay.
    /// </summary>
    protected float m_fTime;
    public int m_nSkillIndex;
    public Rect m_rect;

    public GameObject m_StartPosObj;

    public float m_fDelay = 2.0f;
    protected Vector3 m_vecStartPos;

    /// <summary>
    /// Time the blink started. 0 means not blinking, which UpdateShow tests first.
    /// </summary>
    protected float m_fShowEffectTime = 0.0f;
    public float m_fShowBeginDelay = 0.2f;

    /// <summary>
    /// Number of parallel arrows per shot, spread by ShotArrow across the trap's wider side.
    /// </summary>
    public int m_nWayCount = 1;

    /// <summary>
    /// When set, arrows are shot in this Human's name instead of the trap's.
    /// </summary>
    public Human m_from;

    void Awake()
    {
        m_AttackerType = E_ATTACKER_TYPE.eAT_TRAP;

        weapon = DataManager.m_nItemWeaponTypeBow;
    }

    // Use this for initialization
    void Start ()
    {
        if (renderer != null)
        {
            renderer.enabled = false;
        }

        if (m_StartPosObj != null && m_StartPosObj.renderer != null)
        {
            m_StartPosObj.renderer.enabled = false;
        }

        // The rectangle is centred on the trap in the XZ plane, with lossyScale.x as its width and
        // lossyScale.y as its depth. For example, position (10, 0, 4) and scale (6, 2, 1) give x
        // from 7 to 13 and z from 3 to 5.
        m_rect = new Rect( transform.position.x - transform.lossyScale.x / 2, transform.position.z - transform.lossyScale.y / 2, transform.lossyScale.x, transform.lossyScale.y );

        // On a failed lookup the start position is not cached here. ShotArrow still recomputes it
        // from m_StartPosObj for each arrow.
        if( !DataManager.GetSkillData( m_nSkillIndex, out skillData ) )
        {
            return;
        }

        if( m_StartPosObj != null )
        {
            m_vecStartPos = m_StartPosObj.transform.position;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        GamePlayScene gpScene = GamePlayScene.ins;

        if (gpScene == null)
        {
            return;
        }

        if (gpScene.mainChar == null)
        {
            return;
        }

        // A zero skill index keeps the trap inert.
        if (m_nSkillIndex == 0)
        {
            return;
        }

        if (gpScene.isPause)
        {
            return;
        }

        UpdateShow();

        // During the cooldown, once m_fShowBeginDelay has passed since the shot, the blink stops
        // and the trap is hidden again. With the defaults, blinking covers 0.2 s of the 2 s
        // cooldown.
        if( MainController.curTime < m_fTime + m_fDelay )
        {
            if( m_fShowEffectTime > 0 )
            {
                if( MainController.curTime > m_fTime + m_fShowBeginDelay )
                {
                    renderer.enabled = false;
                    m_fShowEffectTime = 0;
                }
            }

            return;
        }

        Vector3 mcpos = gpScene.mainChar.transform.position;

        // Only the character's X and Z are tested, so height does not matter. The time is recorded
        // before shooting, which starts the next cooldown.
        if ( Contains (mcpos) == true )
        {
            m_fTime = MainController.curTime;
            ShotArrow();
        }
    }

    void UpdateShow()
    {
        if( m_fShowEffectTime == 0 )
        {
            return;
        }

        // Elapsed blink time is cut into 0.05 s steps: even steps show the trap and odd steps hide
        // it. At 0.12 s nCount is 2, so the trap is visible; at 0.07 s it is 1, so the trap is
        // hidden.
        float f = MainController.curTime - m_fShowEffectTime;
        int nCount = (int)(f * 20.0f);

        if( (nCount % 2) == 0 )
        {
            renderer.enabled = true;
        }
        else
        {
            renderer.enabled = false;
        }
    }

    public bool Contains( Vector3 posCheck )
    {
        Vector2 check = new Vector2( posCheck.x, posCheck.z );
        return m_rect.Contains( check );
    }

    void ShotArrow()
    {
	    GamePlayScene gpScene = MainController.Instance.GetGamePlayScene();
        string strArrowName = skillData.strFXArrow;

        m_fShowEffectTime = MainController.curTime;

        Vector3 vecDirOffset = Vector3.zero;

	    for( int i = 0; i < m_nWayCount; ++i )
        {
            vecDirOffset = Vector3.zero;

            // Ways spread along X when the trap's X scale is larger than its Y scale; otherwise
            // they spread along Z, sized by lossyScale.z.
            if( transform.lossyScale.x > transform.lossyScale.y )
            {
                // Example: width 6 with 3 ways gives a gap of 2 and a start of -3, so offsets are
                // -2, 0, 2. With 2 ways the gap is 3 and the start is -4.5, so offsets are -1.5
                // and 1.5.
                float fGapVal = transform.lossyScale.x / m_nWayCount;
                float fStart = -transform.lossyScale.x / 2;

			    if( m_nWayCount % 2 == 0 )
                {
				    fStart -= ( fGapVal * 0.5f );
                }

                vecDirOffset.x += fStart + ( fGapVal * ( i + ( m_nWayCount % 2 == 0 ? 1.0f : 0.5f ) ) );
            }
            else
            {
                float fGapVal = transform.lossyScale.z / m_nWayCount;
                float fStart = -transform.lossyScale.z / 2;
				
			    if( m_nWayCount % 2 == 0 )
                {
				    fStart -= ( fGapVal * 0.5f );
                }

                vecDirOffset.z += fStart + ( fGapVal * ( i + ( m_nWayCount % 2 == 0 ? 1.0f : 0.5f ) ) );
            }

            // The arrow spawn point is the start marker shifted by this way's offset. Without a
            // marker it keeps its previous value.
            if( m_StartPosObj != null )
            {
                m_vecStartPos = m_StartPosObj.transform.position + vecDirOffset;
            }

            // An empty arrow effect name falls back to the default arrow asset.
            if( strArrowName.Length == 0 )
            {
                strArrowName = "Arrow01";
            }
      
            Arrow newArrow = null;
		    
            if( strArrowName.Length > 0 )
            {
                Arrow goRes = MainController.dataMgr.LoadFXArrow( strArrowName );

                if( goRes != null )
                {
			        newArrow = Instantiate( goRes, m_vecStartPos, Quaternion.identity) as Arrow;
                    newArrow.strDamageFX = skillData.strFXDamage;
                }
            }

            // A failed load skips only this way; the others still fire.
            if( newArrow == null )
            {
                continue;
            }

            // Unity's integer Random.Range excludes the upper bound, so nDiv is -3, -2 or -1 and
            // the speed factor is 0.7, 0.8 or 0.9.
            int nDiv = Random.Range( -3, 0 );
            float fTotalSpeed = ( ( 10 + nDiv ) * 0.1f );

            // newArrow is non-null here, since a failed load skips this way.
            newArrow.fSpeed *= fTotalSpeed;

            // Marked as enemy fire and not stopped by blocking.
            newArrow.bFromEnemy = true;
            newArrow.bCheckBlock = false;

            if (skillData.nAttackDistance > 0 && DataManager.GetSkillEffect(skillData, "EF_PIERCING") > 0)
            {
                newArrow.bPiercing = true;
            }
            else
            {
                newArrow.bPiercing = false;
            }

            // The second point Shot receives lies on the trap itself, with the same offset, 0.5
            // below the ground height the scene reports there.
            Vector3 startpos = transform.position + vecDirOffset;
            float fHeight = gpScene.GetHeight(startpos);

            startpos.y = fHeight - 0.5f;

            if( m_from == null )
            {
                newArrow.Shot( this, startpos, m_vecStartPos );
            }
            else
            {
                newArrow.Shot( m_from, startpos, m_vecStartPos );
            }
        }
	}
}
