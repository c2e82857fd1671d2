/*
 * Works out which targets an Enemy's strike or area attack reaches, then applies damage, extra
 * flat and percentage damage, and follow-up skill effects to them. HitForward sends network,
 * competition, adjutant-battle, adjutant-wave and guild control types to their own handlers. For
 * all other types it sweeps the scene's mob, raid targets, other players and world adjutants.
 * Forward strikes measure from a point half the reach ahead of the attacker or its mount.
 * HitCircle methods measure from the attacker itself and hit within twice the given radius, and
 * the network variant also reports every hit in one tab-separated PVP message.
 */
using UnityEngine;

public partial class Enemy : Human
{
    /// <summary>
    /// Forward strike for adjutant-wave control types. An adjutant using a skill hits each
    /// qualifying unit on one side of the wave, up to the skill's circle count, while any other
    /// attacker can hit only m_EnemyObject. It returns without effect when there is no gameplay
    /// scene.
    /// </summary>
    protected void HitForwardAdjutantWave(int a_skillID)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        // Reach is attack range plus bonus plus own radius, floored at 2.8, and it only places the
        // hit centre half a reach ahead. Example: fAttRange 1.5, fAttRangeUp 0 and radius 0.5 give
        // 2.0, which is raised to 2.8, so the centre sits 1.4 units ahead.
        float num = this.fAttRange + this.fAttRangeUp + this.GetRadius();
        if (num < 2.8f)
        {
            num = 2.8f;
        }
        // A mounted attacker measures from the mount's position and facing instead of its own body
        // and its first animation's facing.
        Vector3 vector = base.transform.position;
        Vector3 forward = this.anim[0].transform.forward;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
            forward = this.myMount.transform.forward;
        }
        // transform.forward is a unit vector, so this offset is exactly half the reach long.
        Vector3 vector2 = forward * num * 0.5f;
        Vector3 a = vector + vector2;
        // The threshold drops the attacker's own radius and the 2.8 floor. With the numbers above
        // it is 1.5, not 2.8.
        num = this.fAttRange + this.fAttRangeUp;
        float num2 = num;
        string skillEffect = string.Empty;
        // A weapon skill replaces both the hit centre (the weapon slot's centre) and the threshold
        // (the skill's AttackRange). Otherwise the forward centre and the plain range apply, and
        // the effect string comes from strDamageFX.
        if (this.skillData.nID > 0)
        {
            skillEffect = this.skillData.strFXDamage;
            num2 = this.skillData.nAttackDistance;
            a = base.GetWeaponCenter(this.skillData.nAttackDistance);
        }
        else if (this.strDamageFX != "NONE")
        {
            skillEffect = this.strDamageFX;
        }
        else
        {
            skillEffect = "NONE";
        }
        // Distance from the hit centre to the current enemy object. The single-target branch below
        // uses it, while the sweep recomputes it for each unit.
        Vector3 vector3 = a - this.m_EnemyObject.transform.position;
        // Only an adjutant casting a skill sweeps a whole list; every other case falls through to
        // the single-target check against m_EnemyObject.
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            // Skill table values: a cap on how many units are hit (zero or less means no cap), a
            // flat extra damage, a percentage of the victim's max HP and a percentage of the
            // attacker's attack. Each extra is applied only when it is positive.
            int num3 = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
            float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
            float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
            float skillEffect4 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
            int num4 = 0;
            Human[] array = null;
            // The two player-side wave types strike the wave's target list; every other wave
            // control type strikes the player's own list.
            if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_ADJUTANT_WAVE || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_DOMINATE_ADJUTANT_WAVE)
            {
                array = gamePlayScene.m_AdjutantWave.GetTargetList();
            }
            else
            {
                array = gamePlayScene.m_AdjutantWave.GetMyList();
            }
            // Null, inactive, dead, unattackable and same-clan units are skipped and do not count
            // toward the cap.
            for (int i = 0; i < array.Length; i++)
            {
                if (!(array[i] == null))
                {
                    if (array[i].gameObject.activeSelf)
                    {
                        if (array[i].GetHP() != 0)
                        {
                            if (!array[i].IsCannotAttackAni())
                            {
                                if (array[i].GetClan() != this.ClanType)
                                {
                                    // The cap is checked before the distance test, so once num4
                                    // reaches num3 the loop ends at the next eligible unit.
                                    // Example: with a cap of 2, after two hits the third eligible
                                    // unit ends the sweep without being measured.
                                    if (num3 > 0 && num4 >= num3)
                                    {
                                        break;
                                    }
                                    // A mounted unit is measured at its mount's position.
                                    vector3 = a - array[i].transform.position;
                                    if (array[i].myMount != null)
                                    {
                                        vector3 = a - array[i].myMount.transform.position;
                                    }
                                    // Edge distance is centre distance minus the unit's radius,
                                    // floored at 1. Because the test below is strict, a threshold
                                    // of 1 or less never hits anything. Example: 1.9 away with
                                    // radius 0.6 gives 1.3, which hits against a threshold of 1.5.
                                    float num5 = vector3.magnitude - array[i].GetRadius();
                                    if (num5 < 1f)
                                    {
                                        num5 = 1f;
                                    }
                                    // Strict comparison: an edge distance exactly equal to the
                                    // threshold misses.
                                    if (num5 < num2)
                                    {
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect = this.strDamageFX;
                                        }
                                        // Extra damage arrives as up to three separate DotDamage
                                        // calls, all before the main Damaged call.
                                        if (skillEffect2 > 0f)
                                        {
                                            array[i].DotDamage((int)skillEffect2, false, true);
                                        }
                                        if (skillEffect3 > 0f)
                                        {
                                            // Percent of the victim's max HP, truncated to int.
                                            // Example: nMaxHP 2000 at 5 gives 100.
                                            float num6 = (float)array[i].nMaxHP * skillEffect3 / 100f;
                                            array[i].DotDamage((int)num6, false, true);
                                        }
                                        if (skillEffect4 > 0f)
                                        {
                                            // Percent of the attacker's attack, truncated to int.
                                            // Example: GetATT 300 at 10 gives 30, while 3 at 10
                                            // gives 0.3, which becomes 0.
                                            float num7 = (float)this.GetATT() * skillEffect4 / 100f;
                                            array[i].DotDamage((int)num7, false, true);
                                        }
                                        // Damaged runs after the extras with the attacker's
                                        // skillData, so the skill's regular damage lands on top of
                                        // them.
                                        array[i].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                                        // The enclosing branch already requires a skill, so each
                                        // landed hit counts toward the cap.
                                        if (this.skillData.nID > 0)
                                        {
                                            num4++;
                                            DataManager.DebugLog("nCount : " + num4);
                                        }
                                        stSkillData skillData;
                                        // A follow-up skill is attached only when a positive ID
                                        // resolves through GetSkillData. Without one the damage
                                        // still lands and nothing more is added.
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                                        {
                                            array[i].AddSkillEffect(skillData, this);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Single-target path: each failed check returns, so nothing is damaged unless
            // m_EnemyObject carries an active, living, attackable Human of another clan.
            Human component = this.m_EnemyObject.GetComponent<Human>();
            if (component == null)
            {
                return;
            }
            if (!component.gameObject.activeSelf)
            {
                return;
            }
            if (component.GetHP() == 0)
            {
                return;
            }
            if (component.IsCannotAttackAni())
            {
                return;
            }
            if (component.GetClan() == this.ClanType)
            {
                return;
            }
            // Same floored edge distance as the sweep, measured from the hit centre to the enemy
            // object's own transform rather than its mount.
            float num8 = vector3.magnitude - component.GetRadius();
            if (num8 < 1f)
            {
                num8 = 1f;
            }
            // Strict comparison again: a unit exactly at the threshold is missed.
            if (num8 < num2)
            {
                component.Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                stSkillData skillData2;
                if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData2))
                {
                    component.AddSkillEffect(skillData2, this);
                }
            }
        }
    }

    /// <summary>
    /// Forward strike for guild-war control types. It follows the adjutant-wave logic step for
    /// step, including reach, threshold, cap, extras and the single-target fallback, but draws its
    /// units from m_AdjGuild.
    /// </summary>
    protected void HitForwardGuildWar(int a_skillID)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        // Reach, centre and threshold are computed as in the wave variant, including the 2.8 floor
        // on the reach.
        float num = this.fAttRange + this.fAttRangeUp + this.GetRadius();
        if (num < 2.8f)
        {
            num = 2.8f;
        }
        Vector3 vector = base.transform.position;
        Vector3 forward = this.anim[0].transform.forward;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
            forward = this.myMount.transform.forward;
        }
        Vector3 vector2 = forward * num * 0.5f;
        Vector3 a = vector + vector2;
        num = this.fAttRange + this.fAttRangeUp;
        float num2 = num;
        string skillEffect = string.Empty;
        if (this.skillData.nID > 0)
        {
            skillEffect = this.skillData.strFXDamage;
            num2 = this.skillData.nAttackDistance;
            a = base.GetWeaponCenter(this.skillData.nAttackDistance);
        }
        else if (this.strDamageFX != "NONE")
        {
            skillEffect = this.strDamageFX;
        }
        else
        {
            skillEffect = "NONE";
        }
        Vector3 vector3 = a - this.m_EnemyObject.transform.position;
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            int num3 = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
            float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
            float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
            float skillEffect4 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
            int num4 = 0;
            Human[] array = null;
            // The two player-side guild adjutant types strike the guild target list; every other
            // guild type strikes the player's own list.
            if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_ADJUTANT_GUILD || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_DOMINATE_ADJUTANT_GUILD)
            {
                array = gamePlayScene.m_AdjGuild.GetTargetList();
            }
            else
            {
                array = gamePlayScene.m_AdjGuild.GetMyList();
            }
            for (int i = 0; i < array.Length; i++)
            {
                if (!(array[i] == null))
                {
                    if (array[i].gameObject.activeSelf)
                    {
                        if (array[i].GetHP() != 0)
                        {
                            if (!array[i].IsCannotAttackAni())
                            {
                                if (array[i].GetClan() != this.ClanType)
                                {
                                    // Cap reached: the sweep stops at the next eligible unit, as
                                    // in the wave variant.
                                    if (num3 > 0 && num4 >= num3)
                                    {
                                        break;
                                    }
                                    vector3 = a - array[i].transform.position;
                                    if (array[i].myMount != null)
                                    {
                                        vector3 = a - array[i].myMount.transform.position;
                                    }
                                    float num5 = vector3.magnitude - array[i].GetRadius();
                                    if (num5 < 1f)
                                    {
                                        num5 = 1f;
                                    }
                                    // Strict edge test. The extras, Damaged and the follow-up
                                    // skill follow in the same order as the wave sweep.
                                    if (num5 < num2)
                                    {
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect = this.strDamageFX;
                                        }
                                        if (skillEffect2 > 0f)
                                        {
                                            array[i].DotDamage((int)skillEffect2, false, true);
                                        }
                                        if (skillEffect3 > 0f)
                                        {
                                            float num6 = (float)array[i].nMaxHP * skillEffect3 / 100f;
                                            array[i].DotDamage((int)num6, false, true);
                                        }
                                        if (skillEffect4 > 0f)
                                        {
                                            float num7 = (float)this.GetATT() * skillEffect4 / 100f;
                                            array[i].DotDamage((int)num7, false, true);
                                        }
                                        array[i].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                                        if (this.skillData.nID > 0)
                                        {
                                            num4++;
                                            DataManager.DebugLog("nCount : " + num4);
                                        }
                                        stSkillData skillData;
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                                        {
                                            array[i].AddSkillEffect(skillData, this);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Non-adjutant or skill-less attackers fall back to the single enemy object and return
            // at the first failed check.
            Human component = this.m_EnemyObject.GetComponent<Human>();
            if (component == null)
            {
                return;
            }
            if (!component.gameObject.activeSelf)
            {
                return;
            }
            if (component.GetHP() == 0)
            {
                return;
            }
            if (component.IsCannotAttackAni())
            {
                return;
            }
            if (component.GetClan() == this.ClanType)
            {
                return;
            }
            float num8 = vector3.magnitude - component.GetRadius();
            if (num8 < 1f)
            {
                num8 = 1f;
            }
            if (num8 < num2)
            {
                component.Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                stSkillData skillData2;
                if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData2))
                {
                    component.AddSkillEffect(skillData2, this);
                }
            }
        }
    }

    /// <summary>
    /// Entry point for forward strikes. Control types are tested in order, and the first match
    /// delegates and returns. The three range tests rely on the numeric order of
    /// HUMAN_CONTROL_TYPE, so each inclusive band between the named bounds goes to one handler.
    /// Reordering or inserting enum members changes which handler runs.
    /// </summary>
    public void HitForward(int a_skillID = 0)
    {
        if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK_MOB)
        {
            this.HitForwardNetwork(a_skillID);
            return;
        }
        if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_COMPETITION || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_COMPETITION_MOB)
        {
            this.HitForwardDominion(a_skillID);
            return;
        }
        if (this.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_ADJUTANT_BATTLE && this.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.MYSELF_JONA_DOMINATE_ADJUTANT_BATTLE)
        {
            this.HitForwardAdjutantBattle(a_skillID);
            return;
        }
        if (this.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.MYSELF_ADJUTANT_WAVE && this.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.COMPUTER_ADJUTANT_WAVE)
        {
            this.HitForwardAdjutantWave(a_skillID);
            return;
        }
        if (this.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_ADJUTANT_GUILD && this.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.COMPUTER_JONA_DOMINATE_ADJUTANT_GUILD)
        {
            this.HitForwardGuildWar(a_skillID);
            return;
        }
        // General path for all remaining control types. It uses the same reach, centre and
        // threshold rules as the mode handlers.
        float num = this.fAttRange + this.fAttRangeUp + this.GetRadius();
        if (num < 2.8f)
        {
            num = 2.8f;
        }
        Vector3 vector = base.transform.position;
        Vector3 forward = this.anim[0].transform.forward;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
            forward = this.myMount.transform.forward;
        }
        Vector3 vector2 = forward * num * 0.5f;
        Vector3 a = vector + vector2;
        num = this.fAttRange + this.fAttRangeUp;
        float num2 = num;
        string skillEffect = string.Empty;
        // Unlike the mode handlers there is no fallback to "NONE". Without a skill, and with
        // strDamageFX equal to "NONE", the effect string stays empty.
        if (this.skillData.nID > 0)
        {
            skillEffect = this.skillData.strFXDamage;
            num2 = this.skillData.nAttackDistance;
            a = base.GetWeaponCenter(this.skillData.nAttackDistance);
        }
        else if (this.strDamageFX != "NONE")
        {
            skillEffect = this.strDamageFX;
        }
        Vector3 vector3 = a - this.m_EnemyObject.transform.position;
        // The scene is needed from here on because every branch below reads its unit lists.
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        // Three outcomes: an adjutant with a skill sweeps m_HMyWorldAdjutant with the cap and
        // extras; any other skill user tests the mob, raid targets, other players and world
        // adjutants; a plain attack tests only m_EnemyObject.
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            int num3 = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
            float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
            float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
            float skillEffect4 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
            int num4 = 0;
            // Sweep over the scene's world adjutants, with the same filters, cap and floored edge
            // distance as the adjutant-wave sweep.
            for (int i = 0; i < gamePlayScene.m_HMyWorldAdjutant.Length; i++)
            {
                if (!(gamePlayScene.m_HMyWorldAdjutant[i] == null))
                {
                    if (gamePlayScene.m_HMyWorldAdjutant[i].gameObject.activeSelf)
                    {
                        if (gamePlayScene.m_HMyWorldAdjutant[i].GetHP() != 0)
                        {
                            if (!gamePlayScene.m_HMyWorldAdjutant[i].IsCannotAttackAni())
                            {
                                if (gamePlayScene.m_HMyWorldAdjutant[i].GetClan() != this.ClanType)
                                {
                                    if (num3 > 0 && num4 >= num3)
                                    {
                                        break;
                                    }
                                    vector3 = a - gamePlayScene.m_HMyWorldAdjutant[i].transform.position;
                                    if (gamePlayScene.m_HMyWorldAdjutant[i].myMount != null)
                                    {
                                        vector3 = a - gamePlayScene.m_HMyWorldAdjutant[i].myMount.transform.position;
                                    }
                                    float num5 = vector3.magnitude - gamePlayScene.m_HMyWorldAdjutant[i].GetRadius();
                                    if (num5 < 1f)
                                    {
                                        num5 = 1f;
                                    }
                                    if (num5 < num2)
                                    {
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect = this.strDamageFX;
                                        }
                                        if (skillEffect2 > 0f)
                                        {
                                            gamePlayScene.m_HMyWorldAdjutant[i].DotDamage((int)skillEffect2, false, true);
                                        }
                                        if (skillEffect3 > 0f)
                                        {
                                            float num6 = (float)gamePlayScene.m_HMyWorldAdjutant[i].nMaxHP * skillEffect3 / 100f;
                                            gamePlayScene.m_HMyWorldAdjutant[i].DotDamage((int)num6, false, true);
                                        }
                                        if (skillEffect4 > 0f)
                                        {
                                            float num7 = (float)this.GetATT() * skillEffect4 / 100f;
                                            gamePlayScene.m_HMyWorldAdjutant[i].DotDamage((int)num7, false, true);
                                        }
                                        gamePlayScene.m_HMyWorldAdjutant[i].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                                        if (this.skillData.nID > 0)
                                        {
                                            num4++;
                                            DataManager.DebugLog("nCount : " + num4);
                                        }
                                        stSkillData skillData;
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                                        {
                                            gamePlayScene.m_HMyWorldAdjutant[i].AddSkillEffect(skillData, this);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (this.skillData.nID > 0)
        {
            // The player's mob is tested without activity or HP checks; only distance and clan
            // decide.
            if (gamePlayScene.m_cMyMob != null)
            {
                vector3 = a - gamePlayScene.m_cMyMob.transform.position;
                float num8 = vector3.magnitude - gamePlayScene.m_cMyMob.GetRadius();
                if (num8 < 1f)
                {
                    num8 = 1f;
                }
                // The mob is hit only when its floored edge distance is under the skill threshold
                // and it belongs to another clan.
                if (num8 < num2 && gamePlayScene.m_cMyMob.GetClan() != this.ClanType)
                {
                    gamePlayScene.m_cMyMob.Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                    stSkillData skillData2;
                    if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData2))
                    {
                        gamePlayScene.m_cMyMob.AddSkillEffect(skillData2, this);
                    }
                }
            }
            // At raid level 2 both raid target slots are skipped entirely. Otherwise each slot is
            // tested when it is filled and its HP is above zero.
            if (GamePlayScene.nRaidLevel != 2)
            {
                // Exactly two slots are read, so m_ArrayRaidTarget needs at least two entries.
                for (int j = 0; j < 2; j++)
                {
                    if (!(gamePlayScene.m_ArrayRaidTarget[j] == null))
                    {
                        if (gamePlayScene.m_ArrayRaidTarget[j].GetHP() > 0)
                        {
                            vector3 = a - gamePlayScene.m_ArrayRaidTarget[j].transform.position;
                            float num9 = vector3.magnitude - gamePlayScene.m_ArrayRaidTarget[j].GetRadius();
                            if (num9 < 1f)
                            {
                                num9 = 1f;
                            }
                            if (num9 < num2 && gamePlayScene.m_ArrayRaidTarget[j].GetClan() != this.ClanType)
                            {
                                gamePlayScene.m_ArrayRaidTarget[j].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                                stSkillData skillData3;
                                if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData3))
                                {
                                    gamePlayScene.m_ArrayRaidTarget[j].AddSkillEffect(skillData3, this);
                                }
                            }
                        }
                    }
                }
            }
            // Other players receive the effect string resolved here, but HitForwardRaidPlayer
            // applies its own centre and threshold.
            this.HitForwardRaidPlayer(skillEffect);
            // Second world-adjutant pass, for skill users that are not adjutants. It has no hit
            // cap and no extra flat or percentage damage, only Damaged and the optional follow-up
            // skill.
            for (int k = 0; k < gamePlayScene.m_HMyWorldAdjutant.Length; k++)
            {
                if (!(gamePlayScene.m_HMyWorldAdjutant[k] == null))
                {
                    if (gamePlayScene.m_HMyWorldAdjutant[k].gameObject.activeSelf)
                    {
                        if (gamePlayScene.m_HMyWorldAdjutant[k].GetHP() != 0)
                        {
                            if (!gamePlayScene.m_HMyWorldAdjutant[k].IsCannotAttackAni())
                            {
                                if (gamePlayScene.m_HMyWorldAdjutant[k].GetClan() != this.ClanType)
                                {
                                    vector3 = a - gamePlayScene.m_HMyWorldAdjutant[k].transform.position;
                                    if (gamePlayScene.m_HMyWorldAdjutant[k].myMount != null)
                                    {
                                        vector3 = a - gamePlayScene.m_HMyWorldAdjutant[k].myMount.transform.position;
                                    }
                                    float num10 = vector3.magnitude - gamePlayScene.m_HMyWorldAdjutant[k].GetRadius();
                                    if (num10 < 1f)
                                    {
                                        num10 = 1f;
                                    }
                                    if (num10 < num2)
                                    {
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect = this.strDamageFX;
                                        }
                                        gamePlayScene.m_HMyWorldAdjutant[k].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                                        stSkillData skillData4;
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData4))
                                        {
                                            gamePlayScene.m_HMyWorldAdjutant[k].AddSkillEffect(skillData4, this);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Plain attack: only m_EnemyObject is tested, and unlike the mode handlers it is not
            // checked for being active, alive or attackable.
            Human component = this.m_EnemyObject.GetComponent<Human>();
            if (component != null)
            {
                float num11 = vector3.magnitude - component.GetRadius();
                if (num11 < 1f)
                {
                    num11 = 1f;
                }
                if (num11 < num2 && component.GetClan() != this.ClanType)
                {
                    component.Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                    stSkillData skillData5;
                    if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData5))
                    {
                        component.AddSkillEffect(skillData5, this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Strikes each other player in the dominion set with the effect string passed in. It rebuilds
    /// the forward centre from the attacker's facing, never from the weapon centre. It does nothing
    /// when the scene, the dominion object or its player array is missing.
    /// </summary>
    private void HitForwardRaidPlayer(string a_szEffectType)
    {
        Vector3 a = Vector3.zero;
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        if (gamePlayScene.m_cDominion == null)
        {
            return;
        }
        if (gamePlayScene.m_cDominion.m_OtherPlayer == null)
        {
            return;
        }
        // This reach serves both to place the centre and, unlike the other forward paths, as the
        // hit threshold. Example: a reach floored at 2.8 hits a player whose edge distance is 2.5,
        // even when the caller's threshold was 1.5.
        float num = this.fAttRange + this.fAttRangeUp + this.GetRadius();
        if (num < 2.8f)
        {
            num = 2.8f;
        }
        Vector3 vector = base.transform.position;
        Vector3 forward = this.anim[0].transform.forward;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
            forward = this.myMount.transform.forward;
        }
        Vector3 vector2 = forward * num * 0.5f;
        Vector3 a2 = vector + vector2;
        // Players are not checked for being active or alive, and no follow-up skill effect is
        // attached here.
        for (int i = 0; i < gamePlayScene.m_cDominion.m_OtherPlayer.Length; i++)
        {
            if (!(gamePlayScene.m_cDominion.m_OtherPlayer[i] == null))
            {
                if (!gamePlayScene.m_cDominion.m_OtherPlayer[i].IsCannotAttackAni())
                {
                    if (gamePlayScene.m_cDominion.m_OtherPlayer[i].GetClan() != this.ClanType)
                    {
                        // Measured at the player's own transform even when the player is mounted.
                        a = a2 - gamePlayScene.m_cDominion.m_OtherPlayer[i].transform.position;
                        float num2 = a.magnitude - gamePlayScene.m_cDominion.m_OtherPlayer[i].GetRadius();
                        if (num2 < 1f)
                        {
                            num2 = 1f;
                        }
                        if (num2 < num)
                        {
                            if (gamePlayScene.m_cDominion.m_OtherPlayer[i].GetClan() != this.ClanType)
                            {
                                gamePlayScene.m_cDominion.m_OtherPlayer[i].Damaged(this, this.skillData, a_szEffectType, -1, false, 0, false, false, false, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Area attack for network PVP. It damages targets within twice a_fRadius of the attacker and,
    /// when at least one is hit, sends a single message listing every hit. Mounted targets are
    /// never hit.
    /// </summary>
    protected void HitCircleNetwork(float a_fRadius = 0f, int a_skillID = 0)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        Vector3 vector = base.transform.position;
        // The circle is centred on the attacker itself, or on its mount, not ahead of it.
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
        }
        Vector3 a = vector;
        Vector3 a2 = Vector3.zero;
        bool flag = false;
        // Sender tag: "A_" plus the network mob ID, with 3 added when this enemy is the second
        // raid target, so ID 1 becomes "A_4". A network mob instead sends "M_" plus its mob slot.
        int num = gamePlayScene.m_CNetwork.m_nMobID;
        if (this == gamePlayScene.m_ArrayRaidTarget[1])
        {
            num += 3;
        }
        string text = "A_" + num.ToString();
        if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK_MOB)
        {
            text = "M_" + gamePlayScene.m_CNetwork.GetMyMobSlot(this);
        }
        // Message layout: "hit", the sender tag, the effect, one entry per hit, then the skill ID
        // and a newline, with tabs between the fields.
        string text2 = "hit\t" + text;
        string text3 = string.Empty;
        if (this.skillData.nID > 0)
        {
            text3 = this.skillData.strFXDamage;
        }
        else if (this.strDamageFX != "NONE")
        {
            text3 = this.strDamageFX;
        }
        else
        {
            text3 = "NONE";
        }
        text2 = text2 + "\t" + text3;
        int num2 = 0;
        // The cap applies only to adjutants casting a skill. Elsewhere num2 stays 0 and every
        // target in range is hit.
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            num2 = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
        }
        // Extra damage values are read for any attacker, not only adjutants; each is applied only
        // when it is positive.
        float skillEffect = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
        float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
        float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
        int num3 = 0;
        Human[] targetList = gamePlayScene.m_CNetwork.GetTargetList();
        for (int i = 0; i < targetList.Length; i++)
        {
            if (!(targetList[i] == null))
            {
                if (targetList[i].gameObject.activeSelf)
                {
                    if (targetList[i].GetHP() != 0)
                    {
                        if (!targetList[i].IsCannotAttackAni())
                        {
                            if (targetList[i].GetClan() != this.ClanType)
                            {
                                // Once the cap is reached, later targets are skipped rather than
                                // ending the loop.
                                if (num2 <= 0 || num3 < num2)
                                {
                                    a2 = a - targetList[i].transform.position;
                                    // A target on a mount is skipped entirely rather than measured
                                    // at its mount.
                                    if (!(targetList[i].myMount != null))
                                    {
                                        // Plain centre distance against twice the radius, with no
                                        // target radius subtracted. Example: a_fRadius 1.5 hits
                                        // anything closer than 3.0, and the default of 0 hits
                                        // nothing.
                                        if (a2.magnitude < a_fRadius * 2f)
                                        {
                                            // flag2 is true only when a network object exists and
                                            // test mode is off. It is passed to every DotDamage
                                            // and Damaged call for this target.
                                            bool flag2 = false;
                                            if (gamePlayScene.m_CNetwork != null)
                                            {
                                                if (gamePlayScene.m_CNetwork.m_bTestMode)
                                                {
                                                    flag2 = false;
                                                }
                                                else
                                                {
                                                    flag2 = true;
                                                }
                                            }
                                            if (skillEffect > 0f)
                                            {
                                                targetList[i].DotDamage((int)skillEffect, flag2, true);
                                            }
                                            if (skillEffect2 > 0f)
                                            {
                                                float num4 = (float)targetList[i].nMaxHP * skillEffect2 / 100f;
                                                targetList[i].DotDamage((int)num4, flag2, true);
                                            }
                                            if (skillEffect3 > 0f)
                                            {
                                                float num5 = (float)this.GetATT() * skillEffect3 / 100f;
                                                targetList[i].DotDamage((int)num5, flag2, true);
                                            }
                                            // Damaged returns the damage figure that goes into
                                            // this target's message entry. The critical flag is
                                            // read from the target's bNetSendCiritcal after this
                                            // call.
                                            int num6 = targetList[i].Damaged(this, this.skillData, text3, -1, false, 0, false, false, false, flag2);
                                            int num7 = 0;
                                            if (targetList[i].bNetSendCiritcal)
                                            {
                                                num7 = 1;
                                            }
                                            // Each entry is a type letter, a slot, the damage and
                                            // 0 or 1 for a critical, joined by underscores. A
                                            // player entry uses m_nControllPlayerSlot.
                                            if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
                                            {
                                                string text4 = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.m_CNetwork.m_nControllPlayerSlot, num6, num7);
                                                text2 += text4;
                                            }
                                            else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
                                            {
                                                // An adjutant entry uses the controlled player's
                                                // slot, plus 3 when the target is that slot's second
                                                // adjutant. Example: slot 2, damage 150 and a
                                                // critical give "A_5_150_1".
                                                int num8 = gamePlayScene.m_CNetwork.m_nControllPlayerSlot;
                                                if (targetList[i] == gamePlayScene.m_CNetwork.m_HPlayerAdjutant[gamePlayScene.m_CNetwork.m_nControllPlayerSlot, 1])
                                                {
                                                    num8 += 3;
                                                }
                                                string text5 = string.Format("\tA_{0}_{1}_{2}", num8, num6, num7);
                                                text2 += text5;
                                            }
                                            else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
                                            {
                                                // A mob entry uses the target's versus-mob slot.
                                                string text6 = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.m_CNetwork.GetVSMobSlot(targetList[i]), num6, num7);
                                                text2 += text6;
                                            }
                                            // flag records that at least one hit landed, and num3
                                            // counts hits toward the cap.
                                            flag = true;
                                            num3++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // The skill ID closes the message even for a plain attack, where it is whatever
        // skillData.nID holds.
        text2 = text2 + "\t" + this.skillData.nID;
        text2 += "\n";
        // Nothing is sent when no target was hit, and only the two network control types send.
        // Other callers still deal the damage locally.
        if (flag)
        {
            if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK_MOB)
            {
                MainController.Instance.SendPVP(text2);
            }
        }
    }

    /// <summary>
    /// Area attack for competition and raid modes. Targets within twice a_fRadius of the attacker,
    /// measured to their mount when mounted, take damage, the extras and the follow-up skill.
    /// </summary>
    protected void HitCircleDominion(float a_fRadius = 0f, int a_skillID = 0)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        Vector3 vector = base.transform.position;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
        }
        Vector3 a = vector;
        Vector3 a2 = Vector3.zero;
        int num = 0;
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            num = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
        }
        float skillEffect = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
        float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
        float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
        int num2 = 0;
        // The unit list comes from m_cMyRaid when present, otherwise from m_cCompetition, so raid
        // takes precedence when both exist.
        Human[] array = null;
        if (gamePlayScene.m_cMyRaid != null)
        {
            array = gamePlayScene.m_cMyRaid.GetMyAdjutants();
        }
        else if (gamePlayScene.m_cCompetition != null)
        {
            array = gamePlayScene.m_cCompetition.GetTargetList();
        }
        // Filters match the forward sweeps: null, inactive, dead, unattackable and same-clan units
        // are skipped.
        for (int i = 0; i < array.Length; i++)
        {
            if (!(array[i] == null))
            {
                if (array[i].gameObject.activeSelf)
                {
                    if (array[i].GetHP() != 0)
                    {
                        if (!array[i].IsCannotAttackAni())
                        {
                            if (array[i].GetClan() != this.ClanType)
                            {
                                // Once the adjutant cap is reached, later units are skipped rather
                                // than ending the loop.
                                if (num <= 0 || num2 < num)
                                {
                                    a2 = a - array[i].transform.position;
                                    if (array[i].myMount != null)
                                    {
                                        a2 = a - array[i].myMount.transform.position;
                                    }
                                    // Example: a_fRadius 1.5 hits a unit under 3.0 away; the
                                    // default radius of 0 hits nothing.
                                    if (a2.magnitude < a_fRadius * 2f)
                                    {
                                        // The effect is resolved per target. It stays empty when
                                        // neither the skill nor strDamageFX supplies one.
                                        string skillEffect4 = string.Empty;
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect4 = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect4 = this.strDamageFX;
                                        }
                                        if (skillEffect > 0f)
                                        {
                                            array[i].DotDamage((int)skillEffect, false, true);
                                        }
                                        if (skillEffect2 > 0f)
                                        {
                                            float num3 = (float)array[i].nMaxHP * skillEffect2 / 100f;
                                            array[i].DotDamage((int)num3, false, true);
                                        }
                                        if (skillEffect3 > 0f)
                                        {
                                            float num4 = (float)this.GetATT() * skillEffect3 / 100f;
                                            array[i].DotDamage((int)num4, false, true);
                                        }
                                        array[i].Damaged(this, this.skillData, skillEffect4, -1, false, 0, false, false, false, false);
                                        stSkillData skillData;
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                                        {
                                            array[i].AddSkillEffect(skillData, this);
                                        }
                                        // Every hit is counted, whatever the attacker type, but
                                        // the count only limits hits when num is positive.
                                        num2++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Area strike against the dominion's other players. The centre is the attacker or its mount,
    /// and a player is hit when closer than twice a_fRadius, measured at the player's own
    /// transform. Players are not checked for being active or alive.
    /// </summary>
    private void HitCircleRaidPlayer(float a_fRadius, int a_skillID)
    {
        string skillEffect = string.Empty;
        // An empty effect means neither the weapon skill nor strDamageFX gives one.
        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
        {
            skillEffect = this.skillData.strFXDamage;
        }
        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
        {
            skillEffect = this.strDamageFX;
        }
        Vector3 a = Vector3.zero;
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        if (gamePlayScene.m_cDominion == null)
        {
            return;
        }
        if (gamePlayScene.m_cDominion.m_OtherPlayer == null)
        {
            return;
        }
        Vector3 vector = base.transform.position;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
        }
        Vector3 a2 = vector;
        for (int i = 0; i < gamePlayScene.m_cDominion.m_OtherPlayer.Length; i++)
        {
            if (!(gamePlayScene.m_cDominion.m_OtherPlayer[i] == null))
            {
                if (!gamePlayScene.m_cDominion.m_OtherPlayer[i].IsCannotAttackAni())
                {
                    if (gamePlayScene.m_cDominion.m_OtherPlayer[i].GetClan() != this.ClanType)
                    {
                        a = a2 - gamePlayScene.m_cDominion.m_OtherPlayer[i].transform.position;
                        // No target radius is subtracted, so a large unit counts only by its
                        // centre.
                        if (a.magnitude < a_fRadius * 2f)
                        {
                            gamePlayScene.m_cDominion.m_OtherPlayer[i].Damaged(this, this.skillData, skillEffect, -1, false, 0, false, false, false, false);
                            stSkillData skillData;
                            if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                            {
                                gamePlayScene.m_cDominion.m_OtherPlayer[i].AddSkillEffect(skillData, this);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Area attack for adjutant-battle control types. It matches the dominion circle except for its
    /// unit source: the JENA player-side types strike m_AdjBattle's target list and the JONA
    /// player-side types strike its own list.
    /// </summary>
    protected void HitCircleAdjutantBattle(float a_fRadius = 0f, int a_skillID = 0)
    {
        GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null)
        {
            return;
        }
        Vector3 vector = base.transform.position;
        if (this.myMount != null)
        {
            vector = this.myMount.transform.position;
        }
        Vector3 a = vector;
        Vector3 a2 = Vector3.zero;
        int num = 0;
        if (this.eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && this.skillData.nID > 0)
        {
            num = (int)DataManager.GetSkillEffect(this.skillData, DataManager.sCircle_Count);
        }
        float skillEffect = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Damg_Num);
        float skillEffect2 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_Max_HP);
        float skillEffect3 = DataManager.GetSkillEffect(this.skillData.nID, DataManager.sCircle_Per_AP);
        int num2 = 0;
        Human[] array = null;
        if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_ADJUTANT_BATTLE || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_DOMINATE_ADJUTANT_BATTLE)
        {
            array = gamePlayScene.m_AdjBattle.GetTargetList();
        }
        else if (this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JONA_ADJUTANT_BATTLE || this.nHumanControlType == (int)HUMAN_CONTROL_TYPE.MYSELF_JONA_DOMINATE_ADJUTANT_BATTLE)
        {
            array = gamePlayScene.m_AdjBattle.GetMyList();
        }
        // Null, inactive, dead, unattackable and same-clan units are skipped, as in the other
        // sweeps.
        for (int i = 0; i < array.Length; i++)
        {
            if (!(array[i] == null))
            {
                if (array[i].gameObject.activeSelf)
                {
                    if (array[i].GetHP() != 0)
                    {
                        if (!array[i].IsCannotAttackAni())
                        {
                            if (array[i].GetClan() != this.ClanType)
                            {
                                if (num <= 0 || num2 < num)
                                {
                                    a2 = a - array[i].transform.position;
                                    if (array[i].myMount != null)
                                    {
                                        a2 = a - array[i].myMount.transform.position;
                                    }
                                    // Example: a_fRadius 2 hits a unit whose centre, or its
                                    // mount's, lies under 4 units from the attacker's centre.
                                    if (a2.magnitude < a_fRadius * 2f)
                                    {
                                        string skillEffect4 = string.Empty;
                                        if (this.skillData.nID > 0 && this.skillData.strFXDamage != "NONE")
                                        {
                                            skillEffect4 = this.skillData.strFXDamage;
                                        }
                                        else if (this.skillData.nID <= 0 && this.strDamageFX != "NONE")
                                        {
                                            skillEffect4 = this.strDamageFX;
                                        }
                                        if (skillEffect > 0f)
                                        {
                                            array[i].DotDamage((int)skillEffect, false, true);
                                        }
                                        if (skillEffect2 > 0f)
                                        {
                                            float num3 = (float)array[i].nMaxHP * skillEffect2 / 100f;
                                            array[i].DotDamage((int)num3, false, true);
                                        }
                                        if (skillEffect3 > 0f)
                                        {
                                            float num4 = (float)this.GetATT() * skillEffect3 / 100f;
                                            array[i].DotDamage((int)num4, false, true);
                                        }
                                        array[i].Damaged(this, this.skillData, skillEffect4, -1, false, 0, false, false, false, false);
                                        stSkillData skillData;
                                        if (a_skillID > 0 && DataManager.GetSkillData(a_skillID, out skillData))
                                        {
                                            array[i].AddSkillEffect(skillData, this);
                                        }
                                        // num2 rises with each hit, so the adjutant cap, when
                                        // positive, is enforced at the check above.
                                        num2++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
