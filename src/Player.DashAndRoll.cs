/*
 * Fires a player's arrows, runs rolls and dashes, picks the close-range archer attack animation
 * and computes skill damage and damage-over-time amounts. A roll or dash starts by checking the
 * animator state and recording a start time (dodgeCoolTime or fDashTime). It then probes forward
 * with CanMove for the farthest reachable point and clips that point with a NavMesh raycast. On
 * each call while the time is nonzero, UpdateRolling and UpdateDash move the transform along the
 * start-to-end line and reset the time to zero when done. For the Player control type, roll and
 * dash end points are sent through the PVP data manager, while the Network and Recv variants
 * replay a given end point without probing.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Human
{
    // ==============================================
    // function

    // 화살을 발사하는 함수
    private void ShotArrow(int nBulletID, string strBulletName = "", string strDamageFX = "", int nRangeAttackID = 0)
    {
        // Base range is the arrow distance plus the range bonus, floored at 2.8; for example 2.0 +
        // 0.5 = 2.5 becomes 2.8. Skill data loaded below replaces this value completely, and that
        // value is not floored.
        float range = ArrowDistance + fAttRangeUp;
        if (range < 2.8f)
            range = 2.8f;
        // nID stays 0 when no skill data is found, and later checks such as skillData.nID > 0 use
        // that to tell skill shots from plain shots.
        stSkillData skillData = new stSkillData();
        skillData.nID = 0;
        // A bullet ID takes precedence over a range-attack ID. Only the bullet-ID path takes the
        // skill's damage FX; the range-attack path clears it so the hit effect comes from the
        // arrow itself.
        if (nBulletID > 0)
        {
            if (DataManager.GetSkillData(nBulletID, out skillData))
            {
                range = skillData.nAttackDistance;
                strBulletName = skillData.strFXArrow;
                strDamageFX = skillData.strFXDamage;
            }
        } else if (nRangeAttackID > 0)
        {
            if (DataManager.GetSkillData(nRangeAttackID, out skillData))
            {
                range = skillData.nAttackDistance;
                strBulletName = skillData.strFXArrow;
                strDamageFX = "";
            }
        }

        // Arrows spawn at the trArrow anchor when it is set, otherwise at the player's origin, but
        // end points below are measured from transform.position.
        Vector3 pos = transform.position;
        if (trArrow != null)
        {
            pos = trArrow.position;
        }

        ClearLastTarget();

        // Without a gameplay scene, only a single unconfigured arrow from ArrowPrefab is fired
        // straight ahead, with no buckshot, effects or auto-aim.
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null)
        {
            if (ArrowPrefab[nBulletID] != null)
            {
                Vector3 endPos = anim[0].transform.forward * range + transform.position;
                Arrow arrow = Instantiate(ArrowPrefab[nBulletID], pos, Quaternion.identity) as Arrow;
                arrow.Shot(this, endPos);
            }
        }
        else
        {
            Vector3 endPos;

            Vector3 dir = anim[0].transform.forward;
            // When the skill has no positive auto-target effect and the joystick is not being
            // dragged, the shot turns toward lastTarget if one is still set. The aim point is 2
            // units above that target's model, and the direction is flattened afterwards so the
            // character only turns horizontally.
            int auto_target = (int)DataManager.GetSkillEffect(skillData, DataManager.EF_AUTO_TARGET);

            if (auto_target <= 0)
            {
                if (!scene.joystick.IsDrag() && lastTarget != null)
                {
                    Vector3 vLast = lastTarget.anim[0].transform.position;
                    vLast.y += 2.0f;

                    dir = vLast - pos;
                    dir.Normalize();
                    dir.y = 0.0f;

                    SetCharDir(dir);
                }
            }

            // For a horizontal dir, the cross product with up is a sideways vector at right angles
            // to dir. It is used to fan extra buckshot arrows left and right.
            Vector3 cross = Vector3.Cross(dir, Vector3.up);

            Vector3 arrowDir = dir;
            int nWay = 1;
            int nNumber = 0;
            if (skillData.nID > 0) 
            {
                // A positive buckshot effect sets the arrow count. Every arrow in one volley gets
                // the same number, taken from the shared static counter, which advances once per
                // volley.
                int way = (int)DataManager.GetSkillEffect(skillData, DataManager.m_nEF_BUCKSHOT);
                if (way > 0)
                {
                    nWay = way;
                    nNumber = Arrow.buckShotIndex++;
                }
            }
            
            // Arrow 0 flies straight. Arrows 1 and 2 tilt about 27 degrees to either side (dir
            // plus or minus half of cross), and arrows 3 and 4 tilt about 45 degrees. Arrows past
            // index 4 keep the last direction assigned.
            for (int i = 0; i < nWay; i++)
            {
                if (i == 1)
                {
                    arrowDir = dir + cross * 0.5f;
                    arrowDir.Normalize();
                }
                else if (i == 2)
                {
                    arrowDir = dir - cross * 0.5f;
                    arrowDir.Normalize();
                }
                else if (i == 3)
                {
                    arrowDir = dir + cross * 1.0f;
                    arrowDir.Normalize();
                }
                else if (i == 4)
                {
                    arrowDir = dir - cross * 1.0f;
                    arrowDir.Normalize();
                }

                // The end point is range along the arrow direction from the player, adjusted by
                // GetArrowTargetPos and then lifted 2 units to roughly match the aim height used
                // above.
                endPos = arrowDir * range + transform.position;
                endPos = GetArrowTargetPos(endPos);

                endPos.y += 2.0f;

                Arrow shotArrow = null;

                // The arrow prefab is chosen in order: a range-attack FX arrow tagged with the
                // attacker ID, then a named FX arrow carrying the skill's hit effect, then the
                // default prefab for nBulletID.
                if (nRangeAttackID > 0)
                {
                    Arrow bullet = MainController.dataMgr.LoadFXArrow(strBulletName);
                    if (bullet != null)
                    {
                        shotArrow = Instantiate(bullet, pos, Quaternion.identity) as Arrow;
                        shotArrow.nRangeAttackerID = nRangeAttackID;
                    }
                } 
                else if (strBulletName.Length > 0)
                {
                    Arrow bullet = MainController.dataMgr.LoadFXArrow(strBulletName);
                    if (bullet != null)
                    {
                        shotArrow = Instantiate(bullet, pos, Quaternion.identity) as Arrow;
                        shotArrow.strDamageFX = skillData.strFXDamage;
                    }
                }

                // The fallback prefab is used when no FX arrow name was given or its load returned
                // null. Only skill-less shots inherit the player's own damage FX, and only when
                // that value is not empty or "NONE".
                if (shotArrow == null)
                {
                    shotArrow = Instantiate(ArrowPrefab[nBulletID], pos, Quaternion.identity) as Arrow;

                    // 이펙트가 배치된것이 있는지..
                    if (this.strDamageFX != string.Empty && this.strDamageFX != "NONE" && skillData.nID <= 0)
                    {
                        shotArrow.strDamageFX = this.strDamageFX;
                    }
                }

                // Piercing, splash and radius are written on every arrow, so values stored on the
                // prefab are overridden by the current skill or reset for plain shots.
                if (skillData.nID > 0 && DataManager.GetSkillEffect(skillData, "EF_PIERCING") > 0.0f)
                {
                    shotArrow.bPiercing = true;
                } else {
                    shotArrow.bPiercing = false;
                }

                if (skillData.nID > 0 && DataManager.GetSkillEffect(skillData, "EF_SPLASH") > 0.0f)
                {
                    shotArrow.nSplashCount = (int)DataManager.GetSkillEffect(skillData, "EF_SPLASH");
                }
                else
                {
                    shotArrow.nSplashCount = 0;
                }

                // The skill's attack radius can only enlarge the arrow's hit radius, never shrink
                // it.
                if (skillData.nID > 0 && skillData.nAttackRadius > shotArrow.fRadius)
                {
                    shotArrow.fRadius = skillData.nAttackRadius;
                }

                // During a death blow the arrow is marked as an empty hit, and its renderers are
                // moved to the player's layer so they render with the player.
                if (IsDeathBlow())
                {
                    shotArrow.bEmptyHit = true;
                    Renderer[] rs = shotArrow.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in rs)
                    {
                        r.gameObject.layer = gameObject.layer;
                    }
                }

                shotArrow.nBuckShot = nNumber;
                shotArrow.Shot(this, endPos);

                // 스킬의 연장선으로 화살을 발사할 때 주인이 사용하던 item
                if (usableItem != null && usableItem.Length > 0 && usableItem[0] != null)
                {
                    // The held usable item is reparented onto the arrow and centered on it.
                    // Clearing slot 0 means only the first arrow of a volley carries it. A second
                    // item in a two-slot array is destroyed instead of transferred.
                    usableItem[0].transform.parent = shotArrow.transform;
                    usableItem[0].transform.localPosition = Vector3.zero;
                    usableItem[0].transform.localRotation = Quaternion.identity;
                    shotArrow.usableItem = usableItem[0];
                    usableItem[0] = null;
                    if(usableItem.Length == 2 && usableItem[1] != null)
                    {
                        Destroy(usableItem[1].gameObject);
                        usableItem[1] = null;
                    }
                }
            }
        }
    }

    // 화살에 공격중ID를 붙여서 발사하는 함수.
    private void CreateRangeAttackerWithArrow(stSkillData skillData)
    {
        // Fires a single range-attack arrow. Passing 0 as the bullet ID sends ShotArrow into its
        // range-attack branch, which reloads the skill by nID and tags the spawned arrow with that
        // ID.
        ShotArrow(0, skillData.strFXArrow, string.Empty, skillData.nID);
    }


    // 스턴시간을 얻는다.
    public float GetStunLifeTime(float lifeTime)
    {
        // Resistance can cut stun time down to no less than 45% of the original. For example, a
        // 2.0 s stun with a 0.2 resist rate and 0.1 flat resist gives 2.0 × 0.8 − 0.1 = 1.5 s.
        // Heavy resistance that would go below 0.9 s is raised back to 0.9 s.
        float minStunLifeTime = lifeTime * 0.45f;

        lifeTime = lifeTime * (1.0f - (float)fStunResistRate) - (float)fStunResist;

        if (lifeTime  < minStunLifeTime)
        {
            lifeTime = minStunLifeTime;
        }

        return lifeTime;
    }

    // 구르기 네트워크의 구르기 시작 함수
    public void StartRollingNetwork(Vector3 targetPos)
    {
        if (anim == null)
            return;

        if (anim[0] == null)
            return;

        // Replays a roll whose end point was decided elsewhere. No cooldown or animator-state
        // check is done, and the position is not probed. Setting dodgeCoolTime is what lets
        // UpdateRolling interpolate from the current position to targetPos.
        anim[0].speed = 1.0f;
        anim[0].Play(Attacker.STATE_NAME_ROLLING);
        MainController.soundMgr.PlaySoundInResource("FX/Character/Cha_Roll");

        dodgeCoolTime = MainController.curTime;
        vecRollStart = transform.position;
        vecRollEnd = targetPos;
    }


    /// <summary>The default cooldown between two rolls: a roll can be used again after 0.7 seconds.</summary>
    public static float fDefaultRollingCoolTime = 0.7f;

    // 구르기 가능한지 체크하는 함수.
    public bool CanRolling()
    {
        if (anim == null)
            return false;

        if (anim[0] == null)
            return false;

        // The 0.7 s default applies to any control type other than Player. Player characters, and
        // any roll inside a Personal dungeon, wait 3 seconds instead.
        float RollingCoolTime = Player.fDefaultRollingCoolTime;

        // PVP 대전상태의 Player 캐릭터라면 속도 업그레이드 처리 3초
        if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.Player)
        {
            RollingCoolTime = 3.0f;
        }

        GamePlayScene scene = MainController.Instance.GetGamePlayScene() as GamePlayScene;
        if(scene != null && GamePlayScene.nGamePlayType == (int)DungeonMode.Personal)
        {
            RollingCoolTime = 3.0f;
        }
        // 구르기는 0.7초 지났다면 쓸 수 있도록 한다.
        if ((dodgeCoolTime != 0.0f) && (MainController.curTime < dodgeCoolTime + RollingCoolTime))
        {
            // A dodgeCoolTime of zero means no roll has started, or UpdateRolling has already
            // finished one, so the cooldown check is skipped entirely in that case.
            return false;
        }

        return true;
    }

    public bool CanRollingVS()
    {
        if (anim == null)
            return false;

        if (anim[0] == null)
            return false;

        // Unlike CanRolling, this check also refuses while an animation that forbids attacking is
        // playing, and it gives the longer 3 s cooldown only to the VSPlayer control type.
        if (IsCannotAttackAni())
            return false;

        float RollingCoolTime = Player.fDefaultRollingCoolTime;
        if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.VSPlayer)
            RollingCoolTime = 3.0f;

        // 구르기는 0.7초 지났다면 쓸 수 있도록 한다.
        if ((dodgeCoolTime != 0.0f) && (MainController.curTime < dodgeCoolTime + RollingCoolTime))
        {
            return false;
        }

        return true;
    }

    // 캐릭터 구르기 시작 함수.
    public void StartRolling()
    {
        // The start time is stamped before the animator-state check below, so an attempt refused
        // by that check still restarts the cooldown.
        if (CanRolling() == false)
            return;

        dodgeCoolTime = MainController.curTime;

        // A roll is refused while wounded, dead, dismounted by death, already rolling or dashing,
        // or in a skill attack. Normal attacks do not block a roll.
        AnimatorStateInfo info = anim[0].GetCurrentAnimatorStateInfo(0);
        if (info.nameHash != Attacker.STATE_NAME_WOUND 
            && info.nameHash != Attacker.STATE_NAME_DEATH 
            && info.nameHash != Attacker.STATE_NAME_MOUNTDEATH 
            && info.nameHash != Attacker.STATE_NAME_ROLLING 
            && info.nameHash != Attacker.STATE_NAME_DASH01
            && !IsSkillAttack()
            )
        {
            anim[0].speed = 1.0f;
            anim[0].Play(Attacker.STATE_NAME_ROLLING);
            MainController.soundMgr.PlaySoundInResource("FX/Character/Cha_Roll");

            dodgeCoolTime = MainController.curTime;
            vecRollStart = transform.position;
            vecRollEnd = transform.position;

            // Probes forward in 1-unit steps up to 9 units, with raycasting enabled. CanMove must
            // return exactly 1 for a step to count, and the first failed step ends the search. For
            // example, if steps 1 to 4 pass and step 5 fails, the roll ends 4 units ahead.
            for (int i = 1; i < 10; i++)
            {
                Vector3 vForward = anim[0].transform.forward;
                vForward.Normalize();

                Vector3 add = vForward * (float)i;

                bool DoesRaycast = true;
                int nResult = CanMove(transform.position + add, DoesRaycast);
                if (nResult == 1)
                {
                    vecRollEnd = transform.position + add;
                }
                else
                {
                    break;
                }
            }

            // 갈수 있는 길이 아니라면 navMesh로 체크해서 체크 결과 왔던 자리로 돌려준다.
            NavMeshHit hit;
            // The mount's NavMesh agent is used in preference to the player's own. A raycast that
            // hits a NavMesh edge pulls the end point back to the hit position, so the roll cannot
            // leave walkable area.
            if (myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true)
            {
                if (myMount.navMeshAgent.Raycast(vecRollEnd, out hit) == true)
                {
                    vecRollEnd = hit.position;
                }
            }
            else if (agent != null && agent.enabled == true)
            {
                if (agent.Raycast(vecRollEnd, out hit) == true)
                {
                    vecRollEnd = hit.position;
                }
            }

            // The Player control type reports the clipped end point and the model's Euler rotation
            // to the PVP peer, identified as "P_" plus its player number. This assumes a gameplay
            // scene with pvpRealTime set, since neither is null-checked here.
            if( nHumanControlType == (int)HUMAN_CONTROL_TYPE.Player )
            {
                // 위치를 전송한다
                GamePlayScene scene = MainController.Instance.GetGamePlayScene();

                Vector3 vRot = anim[0].transform.rotation.eulerAngles;
                
                string strSenderID = "P_" + scene.pvpRealTime.currMyPlayer.ToString();
                MainController.dataMgr.PVP_SendPos(strSenderID, 1, vecRollEnd.x, vecRollEnd.y, vecRollEnd.z, vRot.x, vRot.y, vRot.z);
            }
        }
    }

    // 캐릭터 대쉬 데이터 전송
    public void StartDashNetworkSend()
    {
        if (anim == null)
            return;

        if (anim[0] == null)
            return;

        // Plays the dash locally, then sends its end point and duration to the PVP peer so the
        // receiver can run StartDashNetworkRecv with the same path.
        anim[0].speed = 1.0f;
        anim[0].Play(Attacker.STATE_NAME_DASH01);

        fDashTime = MainController.curTime;
        vecDashStart = transform.position;
        vecDashEnd = transform.position;

        Vector3 vForward = anim[0].transform.forward;
        vForward.Normalize();

        // The pull-back distance is a quarter of the attack range, with the range floored at 2.8.
        // For example, a range of 2.0 becomes 2.8, giving a pull-back of 0.7.
        float range = fAttRange + fAttRangeUp;
        if (range < 2.8f)
            range = 2.8f;

        float fbackAdd = range / 4.0f;

        // Probes forward from 3 to 14 units without raycasting and keeps the last passable step.
        // If even the 3-unit step fails, the end stays at the start, and the pull-back below then
        // places it slightly behind the player.
        for (int i = 3; i < 15; i++)
        {
            Vector3 add = vForward * (float)i;

            bool DoesRaycast = false;
            int nResult = CanMove(transform.position + add, DoesRaycast);

            if (nResult == 1)
            {
                vecDashEnd = transform.position + add;
            }
            else
            {
                break;
            }
        }

        vecDashEnd = vecDashEnd - vForward * fbackAdd;

        Vector3 dist = vecDashEnd - vecDashStart;
        // The dash moves at 50 units per second with a 0.1 s minimum. A 13.3-unit dash lasts 0.266
        // s, while a 3-unit dash (0.06 s) is raised to 0.1 s.
        fDashDuration = dist.magnitude / 50.0f;

        if (fDashDuration < 0.1f)
            fDashDuration = 0.1f;

        Vector3 vRot = anim[0].transform.rotation.eulerAngles;
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();

        // The send is skipped outside a real-time PVP session, but the dash still plays locally.
        if (scene != null && scene.pvpRealTime != null)
        {
            string strSenderID = "P_" + scene.pvpRealTime.currMyPlayer.ToString();
            MainController.dataMgr.PVP_SendDash(strSenderID, vecDashEnd.x, vecDashEnd.y, vecDashEnd.z, vRot.x, vRot.y, vRot.z, fDashDuration);
        }

        // 대시 애니
        FXScript fxScript = MainController.dataMgr.LoadFX("character_fx_dashattack");
        // The dash FX is parented to the player at zero local offset, so it follows the character
        // for the whole dash.
        FXScript fx = Instantiate(fxScript, Vector3.zero, Quaternion.identity) as FXScript;
        fx.transform.parent = transform;
        fx.transform.localPosition = Vector3.zero;

        // Attack 9 is the dash attack state that UpdateAttackDash watches for follow-up input.
        SetAttack(9);
    }

    // 캐릭터 대쉬 데이터 움직이는 함수
    public void StartDashNetworkRecv(Vector3 pos, float dash)
    {
        if (anim == null)
            return;

        if (anim[0] == null)
            return;

        // Receiver side of a network dash. It trusts the sent end point and duration, does no
        // probing, clipping or state checks, and does not call SetAttack, so the dash only moves
        // the character and shows the FX.
        anim[0].speed = 1.0f;
        anim[0].Play(Attacker.STATE_NAME_DASH01);

        fDashTime = MainController.curTime;
        vecDashStart = transform.position;
        vecDashEnd = pos;
        fDashDuration = dash;

        // 대시 애니
        FXScript fxScript = MainController.dataMgr.LoadFX("character_fx_dashattack");
        FXScript fx = Instantiate(fxScript, Vector3.zero, Quaternion.identity) as FXScript;
        fx.transform.parent = transform;
        fx.transform.localPosition = Vector3.zero;
    }

    // 캐릭터 대시 시작 함수.
    public void StartDash()
    {
        if (anim == null)
            return;

        if (anim[0] == null)
            return;

        AnimatorStateInfo info = anim[0].GetCurrentAnimatorStateInfo(0);
        if (info.nameHash != Attacker.STATE_NAME_WOUND
            && info.nameHash != Attacker.STATE_NAME_DEATH
            && info.nameHash != Attacker.STATE_NAME_MOUNTDEATH
            && info.nameHash != Attacker.STATE_NAME_ROLLING
            && info.nameHash != Attacker.STATE_NAME_DASH01
            && !IsAttack()
            )
        {
            // The Player control type hands off to StartDashNetworkSend and returns. That path
            // skips the NavMesh clipping, the root-motion change and DisableUpdateNavMesh below.
            if( nHumanControlType == (int)HUMAN_CONTROL_TYPE.Player )
            {
                StartDashNetworkSend();

                return;
            }

            anim[0].speed = 1.0f;
            anim[0].Play(Attacker.STATE_NAME_DASH01);
            SetAttack(9);

            // Root motion is turned off so the animation cannot move the transform. UpdateDash
            // alone drives the position.
            anim[0].applyRootMotion = false;

            fDashTime = MainController.curTime;
            vecDashStart = transform.position;
            vecDashEnd = transform.position;

            Vector3 vForward = anim[0].transform.forward;
            vForward.Normalize();

            float range = fAttRange + fAttRangeUp;
            if (range < 2.8f)
                range = 2.8f;

            // Same 3-to-14-unit probe as the network send, but the end point is not pulled back
            // and is clipped against the NavMesh afterwards.
            for (int i = 3; i < 15; i++)
            {
                Vector3 add = vForward * (float)i;

                bool DoesRaycast = false;
                int nResult = CanMove(transform.position + add, DoesRaycast);
                if (nResult == 1)
                {
                    vecDashEnd = transform.position + add;
                }
                else
                {
                    break;
                }
            }

            // 갈수 있는 길이 아니라면 navMesh로 체크해서 체크 결과 왔던 자리로 돌려준다.
            NavMeshHit hit;

            if (myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true)
            {
                if (myMount.navMeshAgent.Raycast(vecDashEnd, out hit) == true)
                {
                    vecDashEnd = hit.position;
                }
            }
            else if (agent != null && agent.enabled == true)
            {
                if (agent.Raycast(vecDashEnd, out hit) == true)
                {
                    vecDashEnd = hit.position;
                }
                // Avoidance priority is set to 50 here and again when the dash ends in UpdateDash.
                agent.avoidancePriority = 50;
            }

            Vector3 dist = vecDashEnd - vecDashStart;
            fDashDuration = dist.magnitude / 50.0f;

            if (fDashDuration < 0.1f)
                fDashDuration = 0.1f;

            // NavMesh updating stays off for the whole dash, so the agent cannot fight the manual
            // interpolation. UpdateDash turns it back on when the dash finishes.
            DisableUpdateNavMesh();

            // 대시 애니
            FXScript fxScript = MainController.dataMgr.LoadFX("character_fx_dashattack");
            FXScript fx = Instantiate(fxScript, Vector3.zero, Quaternion.identity) as FXScript;
            fx.transform.parent = transform;
            fx.transform.localPosition = Vector3.zero;
        }
    }

    // 캐릭터 구르기 업데이트 함수
    // true = 구르기 업데이트 처리중, false = 구르기 업데이트 처리 중이 아님.
    public bool UpdateRolling()
    {
        // Returns true while a roll is in progress or on the call that finishes it, so the caller
        // can skip its normal movement. It returns false once dodgeCoolTime is zero.
        if (dodgeCoolTime == 0.0f)
            return false;

        if (anim == null)
            return false;

        if (anim[0] == null)
            return false;

        // 게임플레이 씬
        GamePlayScene gamescene = GamePlayScene.instance;
        if (gamescene == null)
            return false;

        // Normalized roll progress. Zero at the start and 1 after CANT_ATTACK_TIME_AFTER_ROLLING
        // seconds. At half that time, vecTarget is the midpoint between start and end.
        float t_time = (MainController.curTime - dodgeCoolTime) / Player.CANT_ATTACK_TIME_AFTER_ROLLING;
        if (t_time <= 1.0f)
        {
            vecTarget = vecRollStart * (1.0f - t_time) + vecRollEnd * t_time;

            // The transform eases toward the moving target rather than snapping to it. At 60 fps
            // the factor is about 0.0167 × 24 = 0.4, closing 40% of the remaining gap each call.
            transform.position = Vector3.Lerp(transform.position, vecTarget, MainController.deltaTime * 24.0f * 1.0f);

            ApplyRootMotion(false);
            return true;
        }
        else if( t_time > 1.0f )
        {
            // Ending the roll zeroes dodgeCoolTime, which also lets the next CanRolling check pass
            // at once. vecTarget is cleared after being copied into both roll points.
            dodgeCoolTime = 0.0f;
            t_time = 1.0f;
            vecRollStart = vecRollEnd = vecTarget;
            vecTarget = Vector3.zero;
            EnableUpdateNavMesh();
        }
        
        // After the timing block, these control types either return to the ready animation when
        // the roll has ended or take one more step toward vecTarget.
        if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.VSPlayer
            || (nHumanControlType == (int)HUMAN_CONTROL_TYPE.VSPlayer 
            && bAIMode == true
            ))
        {
            if(t_time >= 1.0f)
            {
                anim[0].Play(Attacker.STATE_NAME_READY);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, vecTarget, MainController.deltaTime * 24.0f * 1.0f);
            }
        } 
        else if (
            nHumanControlType == (int)HUMAN_CONTROL_TYPE.PUPlayer
            || nHumanControlType == (int)HUMAN_CONTROL_TYPE.PVPPlayer
            )
        {
            if (t_time >= 1.0f)
            {
                anim[0].Play(Attacker.STATE_NAME_READY);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, vecTarget, MainController.deltaTime * 24.0f * 1.0f);
            }
        }
        

        return true;
    }

    // 대시 중의 공격처리 업데이트
    protected void UpdateAttackDash()
    {
        // Returning to the ready state always resets the combo counter, even when no dash attack
        // is running.
        int nAniState = GetAniState();

        // Idle로 가면은 무조건 대시타입이 0이다.
        if (nAniState == Attacker.STATE_NAME_READY)
        {
            nCombo = 0;
        }

        // Follow-up input is only read while the dash attack state is playing.
        if (nAniState != Attacker.STATE_NAME_ATTACK9)
        {
            return;
        }

        GamePlayScene scene = MainController.Instance.GetGamePlayScene();

        if (scene == null)
            return;

        // The follow-up fires only when the left mouse button or touch is held inside the
        // on-screen control area's input region.
        if (anim != null && anim[0] != null && UnityEngine.Input.GetMouseButton(0))
        {
            NGUIInputImmediate ngInput = scene.ui.ContolContainer.GetComponent<NGUIInputImmediate>();
            Vector2 vPos = UnityEngine.Input.mousePosition;
            if (ngInput.Contains(vPos))
            {
                // Mounted players always get attack 1. On foot, AttackType 0 chains into attack 1
                // and AttackType 1 into attack 5. Any other AttackType value leaves the state
                // unchanged.
                if (myMount != null)
                {
                    // 탈것에 올라 탄 경우에는 그저 평타만
                    SetAttack(1);
                }
                else
                {
                    int tempType = anim[0].GetInteger("AttackType");
                    if (tempType == 0)
                    {
                        SetAttack(1);
                    }
                    else if (tempType == 1)
                    {
                        SetAttack(5);
                    }
                }
            }
        }
    }

    // 캐릭터 대시 업데이트
    public bool UpdateDash()
    {
        // Works like UpdateRolling but with the per-dash duration computed in StartDash or
        // received over the network. It returns true while the dash runs and on the call that ends
        // it.
        if (fDashTime == 0.0f || fDashDuration == 0.0f )
            return false;

        if (anim == null)
            return false;

        if (anim[0] == null)
            return false;

        GamePlayScene scene = MainController.Instance.GetGamePlayScene() as GamePlayScene;
        if (scene == null)
            return false;

        // 전방에 몬스터나 장비가 있는지 체크
        bool bMove = true;
        // Looks for an overlapping mob 2 units ahead, using the player's own radius as the search
        // size.
        Vector3 vForward = anim[0].transform.forward;
        vForward.Normalize();
        Vector3 add = vForward * 2.0f;
        Human target = scene.GetOverlapMob(transform.position + add, fRadius);
        if (target != null)
            bMove = false;

        // Progress for the dash. For example, 0.1 s into a 0.2 s dash, t_time is 0.5 and the
        // target is halfway along the path.
        float t_time = (MainController.curTime - fDashTime) / fDashDuration;
        if (t_time <= 1.0f)
        {
            vecTarget = vecDashStart * (1.0f - t_time) + vecDashEnd * t_time;

            transform.position = Vector3.Lerp(transform.position, vecTarget, MainController.deltaTime * 24.0f * 1.0f);

            ApplyRootMotion(false);
        }
        else if (t_time > 1.0f || bMove == false)
        {
            // Zeroing fDashTime stops further updates. The final interpolated point becomes both
            // the start and the end, so any leftover easing distance is dropped.
            fDashTime = 0.0f;
            t_time = 1.0f;
            vecDashStart = vecDashEnd = vecTarget;
            vecTarget = Vector3.zero;
            // NavMesh updating is restored only when no warp is in progress.
            if (scene.WarpTime == 0.0f)
            {
                EnableUpdateNavMesh();
            }
            if (agent != null)
            {
                agent.avoidancePriority = 50;
            }
        }


        return true;
    }

    // 대쉬 동작중 앞에 공간이 있는지 확인하는 함수    
    private bool CanGoForward(float fRange = 2.0f)
    {
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null)
            return false;

        if (anim == null)
            return false;

        if (anim[0] == null)
            return false;

        Vector3 vForward = anim[0].transform.forward;
        vForward.Normalize();

        Vector3 add = vForward * (fRange + 1.0f);

        Human target = null;
        // Samples every 0.5 units from 1 to fRange+1 ahead. With the default of 2, that is 1, 1.5,
        // 2, 2.5 and 3. Any blocked cell fails the whole check.
        for (float f = 1.0f; f <= (fRange + 1.0f); f += 0.5f)
        {
            add = vForward * f;
            if (scene.IsBlockMask(transform.position + add, false))
            {
                return false;
            }

            // 전방거리에 몬스터가 있는지 확인한다.
            target = scene.GetOverlapMob(transform.position + add, fRadius);
            // A mob in the path fails the check if it is a boss, if the cell beyond it is blocked,
            // or if it already overlaps the player (center distance below the sum of both radii).
            if (target != null)
            {
                if (target.bBoss == true)
                    return false;

                // 캐릭터가 있는 쪽의 마스크가 블럭인지 체크한다.
                if (scene.IsBlockMask(target.transform.position + add, false))
                {
                    return false;
                }

                // 겹친 몬스터보다 가까이 있을 경우에
                Vector3 distance = target.transform.position - transform.position;
                if (distance.magnitude < (fRadius + target.GetRadius()))
                {
                    return false;
                }
            }
        }

        // 갈수 있는 길이 아니라면 navMesh로 체크해서 체크 결과 왔던 자리로 돌려준다.
        add = transform.position + add;
        NavMeshHit hit;
        // After the loop, add holds the farthest sample, which is turned into a world point. A
        // NavMesh raycast to that point that hits an edge means there is no room to move forward.
        if (myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true)
        {
            if (myMount.navMeshAgent.Raycast(add, out hit) == true)
            {
                return false;
            }
        }
        else if (agent != null && agent.enabled == true)
        {
            if (agent.Raycast(add, out hit) == true)
            {
                return false;
            }
        }

        return true;
    }

    // 대쉬 동작중 뒤에 공간이 있는지 확인하는 함수
    private bool CanGoBackward(float fRange = 4.0f)       
    {
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();

        // Mirrors CanGoForward behind the player but checks only block cells and the NavMesh, not
        // mobs. With the default of 4, it samples seven points from 1 to 4 units back. It relies
        // on both the scene and anim[0] being present.
        Vector3 vForward = anim[0].transform.forward;
        vForward.Normalize();

        Vector3 add = -vForward * (fRange + 1.0f);

        for (float f = 1.0f; f <= fRange; f += 0.5f)
        {
            add = vForward * -f;
            if (scene.IsBlockMask(transform.position + add, false))
            {
                return false;
            }
        }

        // 갈수 있는 길이 아니라면 navMesh로 체크해서 체크 결과 왔던 자리로 돌려준다.
        add = transform.position + add;
        NavMeshHit hit;
        if (myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true)
        {
            if (myMount.navMeshAgent.Raycast(add, out hit) == true)
            {
                return false;
            }
        }
        else if (agent != null && agent.enabled == true)
        {
            if (agent.Raycast(add, out hit) == true)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Writes the animator's "AttackType" integer, which UpdateAttackDash reads to pick the dash
    /// follow-up. Missing animators are ignored.
    /// </summary>
    public void SetAniAttackType(int type)
    {
        if (anim != null && anim[0] != null)
            anim[0].SetInteger("AttackType", type);
    }

    /// <summary>
    /// Writes the animator's "Attack" integer. Missing animators are ignored.
    /// </summary>
    public void SetAniAttack(int id)
    {
        if (anim != null && anim[0] != null)
            anim[0].SetInteger("Attack", id);
    }

    // 원거리에 맞는 평타 스테이트를 리턴시켜준다.
    protected int AdjustArcherAttackAni(int nAttack)
    {
        // Networked, dominion and guild-war control types each look for targets in their own mode
        // object. All other types use the scene's mob search and gate triggers below.
        if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.Player)
        {
            return AdjustArcherAttackAniNetwork(nAttack);
        }
        else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionPlayer)
        {
            return AdjustArcherAttackAniDominion(nAttack);
        }
        else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.PVPPlayer || nHumanControlType == (int)HUMAN_CONTROL_TYPE.PUPlayer)
        {
            return AdjustArcherAttackAniGuildWar(nAttack);
        }

        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return nAttack;
        }

        // Both distances start at the maximum so that a missing mob or an invalid trigger index
        // never wins the comparison.
        float fMagStep = float.MaxValue;
        float fMagTrigger = float.MaxValue;
        Human target = FindNearMob(out fMagStep);
        int nTrigger = GetHitTrigger();
        if (nTrigger >= 0 && nTrigger < gamePlayScene.mobGateTriggers.Length)
        {
            fMagTrigger = (gamePlayScene.mobGateTriggers[nTrigger].transform.position - transform.position).magnitude;
        }

        // A mob counts only when it is closer than the hit trigger. It then switches the attack to
        // 10 if it is within 2.8 units horizontally. For example, a mob 2.0 away with a trigger
        // 5.0 away gives 10, while a mob 4.0 away keeps the original attack.
        if (target != null && fMagStep < fMagTrigger)
        {
            DataManager.DebugLog("SetAttack BOW");

            Vector3 deltaPos = target.transform.position - transform.position;
            deltaPos.y = 0.0f;
            if (deltaPos.magnitude < 2.8f)
            {
                nAttack = 10;
            }
        }
        else              // 트리거로 변경해준다.
        {
            // With no nearer mob, a valid hit-trigger index alone switches to attack 10, whatever
            // the trigger's distance.
            if (nTrigger >= 0 && nTrigger < gamePlayScene.mobGateTriggers.Length)
            {
                nAttack = 10;
            }
        }

        DataManager.DebugLog("nAttack : " + nAttack);
        return nAttack;
    }

    protected int AdjustArcherAttackAniNetwork(int nAttack)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return nAttack;
        }

        // Targets come from the real-time PVP object, with no distance comparison against
        // triggers. Triggers are consulted only when no target is found.
        Human target = gamePlayScene.pvpRealTime.FindNearMob(this);

        if (target != null)
        {
            DataManager.DebugLog("SetAttack BOW");
            Vector3 deltaPos = target.transform.position - transform.position;
            deltaPos.y = 0.0f;
            if (deltaPos.magnitude < 2.8f)
            {
                nAttack = 10;
            }
        }
        else              // 트리거로 변경해준다.
        {
            int nTrigger = GetHitTrigger();
            if (nTrigger >= 0 && nTrigger < gamePlayScene.mobGateTriggers.Length)
            {
                nAttack = 10;
            }
        }

        DataManager.DebugLog("nAttack : " + nAttack);
        return nAttack;
    }

    protected int AdjustArcherAttackAniDominion(int nAttack)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return nAttack;
        }

        // The attack is returned unchanged when no dominion mode is active or when the dominion
        // play has not started. When both objects exist, dominionPlay is used.
        if (gamePlayScene.dominionPlay == null && gamePlayScene.dominionRevolt == null)
        {
            return nAttack;
        }

        if (gamePlayScene.dominionPlay != null && gamePlayScene.dominionPlay.isStart == false)
        {
            return nAttack;
        }

        Human target = null;
        if (gamePlayScene.dominionPlay != null)
        {
            target = gamePlayScene.dominionPlay.FindNearMob(this);
        }
        else if (gamePlayScene.dominionRevolt != null)
        {
            target = gamePlayScene.dominionRevolt.FindNearMob(this);
        }

        if (target != null)
        {
            DataManager.DebugLog("SetAttack BOW");
            Vector3 deltaPos = target.transform.position - transform.position;
            deltaPos.y = 0.0f;
            if (deltaPos.magnitude < 2.8f)
            {
                nAttack = 10;
            }
        }
        else              // 트리거로 변경해준다.
        {
            int nTrigger = GetHitTrigger();
            if (nTrigger >= 0 && nTrigger < gamePlayScene.mobGateTriggers.Length)
            {
                nAttack = 10;
            }
        }

        DataManager.DebugLog("nAttack : " + nAttack);
        return nAttack;
    }

    protected int AdjustArcherAttackAniGuildWar(int nAttack)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return nAttack;
        }

        // Without a guild-war battle object the attack is returned unchanged. Otherwise the
        // nearest target rule matches the PVP variant.
        if (gamePlayScene.guildWarBattle == null)
        {
            return nAttack;
        }

        Human target = gamePlayScene.guildWarBattle.FindNearMob(this);

        if (target != null)
        {
            DataManager.DebugLog("SetAttack BOW");
            Vector3 deltaPos = target.transform.position - transform.position;
            deltaPos.y = 0.0f;
            if (deltaPos.magnitude < 2.8f)
            {
                nAttack = 10;
            }
        }
        else              // 트리거로 변경해준다.
        {
            int nTrigger = GetHitTrigger();
            if (nTrigger >= 0 && nTrigger < gamePlayScene.mobGateTriggers.Length)
            {
                nAttack = 10;
            }
        }

        DataManager.DebugLog("nAttack : " + nAttack);
        return nAttack;
    }

    // 스킬 데미지 구함
    public override int GetSkillDamage(stSkillData skillData)
    {
        int nSkillIndex = -1;
        // Finds the skill's slot among the character's skills by ID, taking the first match. That
        // index selects the per-skill bonuses, which stay zero if the skill is not found or the
        // index is outside fSkillAPUpRates.
        for (int i = 0; i < stCharData.Skill.Length; i++)
        {
            if (skillData.nID == stCharData.Skill[i].nID)
            {
                nSkillIndex = i;
                break;
            }
        }

        float fRateBySkill = 0.0f;
        float fAPBySkill = 0.0f;

        if (nSkillIndex >= 0 && nSkillIndex < fSkillAPUpRates.Length)
        {
            fRateBySkill = fSkillAPUpRates[nSkillIndex];
            fAPBySkill = fSkillAPUps[nSkillIndex];
        }

        // Also stores the skill's damage percent in nSkillDamagePercent as a side effect.
        nSkillDamagePercent = (int)skillData.nDamage;
        // The result is ATT times damage% over 100, scaled by 1 plus the global and per-skill
        // rates, plus the flat bonuses, truncated to an integer. For example, ATT 1000, 150%,
        // rates 0.1 and 0.05, and flats 20 and 5 give 1000 × 1.5 × 1.15 + 25 = 1750.
        return (int)((stCharData.GetATT() * (int)nSkillDamagePercent / 100.0f) * (1.0f + (fSkillAPUpRate + fRateBySkill)) + fSkillAPUp + nDominionSkillDam + (int)nAddSkillDam + fAPBySkill);
    }

    // 스킬 도트 데미지 구함
    public override int GetSkillDotRateDamage(stSkillData skillData)
    {
        int nSkillIndex = -1;
        for (int i = 0; i < stCharData.Skill.Length; i++)
        {
            if (skillData.nID == stCharData.Skill[i].nID)
            {
                nSkillIndex = i;
                break;
            }
        }

        float fRateBySkill = 0.0f;
        float fAPBySkill = 0.0f;

        if (nSkillIndex >= 0 && nSkillIndex < fSkillAPUpRates.Length)
        {
            fRateBySkill = fSkillAPUpRates[nSkillIndex];
            fAPBySkill = fSkillAPUps[nSkillIndex];
        }

        int nRate = (int)DataManager.GetSkillEffect(skillData, DataManager.m_nEF_DOT_RATE);
        // The damage-over-time base uses full ATT without the skill's damage percent and leaves
        // out nAddSkillDam. It is truncated to an integer before the rate is applied.
        int temp = (int)((stCharData.GetATT()) * (1.0f + (fSkillAPUpRate + fRateBySkill)) + fSkillAPUp + nDominionSkillDam + fAPBySkill);

        // The result is the base times the DOT-rate effect as a percentage. For example, a base of
        // 1175 with rate 20 gives 235.
        return (int)(temp * nRate / 100.0f);
    }

    // 스킬 도트 힐량 구함
    public override int GetSkillDotRateHeal(stSkillData skillData)
    {
        int nSkillIndex = -1;
        for (int i = 0; i < stCharData.Skill.Length; i++)
        {
            if (skillData.nID == stCharData.Skill[i].nID)
            {
                nSkillIndex = i;
                break;
            }
        }

        float fRateBySkill = 0.0f;
        float fAPBySkill = 0.0f;

        if (nSkillIndex >= 0 && nSkillIndex < fSkillAPUpRates.Length)
        {
            fRateBySkill = fSkillAPUpRates[nSkillIndex];
            fAPBySkill = fSkillAPUps[nSkillIndex];
        }

        // Healing uses the same base as the damage-over-time calculation but scales it by the
        // heal-rate effect.
        int nRate = (int)DataManager.GetSkillEffect(skillData, DataManager.m_nEF_DOT_RATE_HEAL);
        int temp = (int)((stCharData.GetATT()) * (1.0f + (fSkillAPUpRate + fRateBySkill)) + fSkillAPUp + nDominionSkillDam + fAPBySkill);

        return (int)(temp * nRate / 100.0f);
    }
}
