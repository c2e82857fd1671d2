/*
 * Receives animation events on the animated model and forwards each one, argument unchanged, to
 * the Human set in parent. Forwarders do nothing when parent is null, so events on an unlinked
 * model are dropped. The two sound handlers are the exceptions: they play a resource sound
 * directly through MainController.soundMgr and need no parent. All handlers are virtual, so
 * subclasses can change how an event is routed.
 */
using UnityEngine;

public class AnimEventHandler : MonoBehaviour {

    /// <summary>
    /// This is the Human that receives forwarded events; it is public and is not assigned in this
    /// class.
    /// </summary>
    public Human parent;

    public virtual void StepEvent(int number)
    {
        if (parent != null)
        {
            parent.StepEvent(number);
        }
    }

    public virtual void MountStepEvent(int number)
    {
        if (parent != null)
        {
            parent.MountStepEvent(number);
        }
    }

    public virtual void MountEvent(int number)
    {
        if (parent != null)
        {
            parent.MountEvent(number);
        }
    }

    /// <summary>
    /// Accepts the event but does nothing, unlike the other forwarders, so clips using it raise no
    /// error and have no effect.
    /// </summary>
    public virtual void AttackMoveEvent(float number)
    {
    }

    public virtual void AttackMoveSEvent(float number)
    {
        if (parent != null)
        {
            parent.AttackMoveSEvent(number);
        }
    }

    public virtual void AttackMoveEEvent(int number)
    {
        if (parent != null)
        {
            parent.AttackMoveEEvent(number);
        }
    }

    public virtual void SkillMoveEvent(int number)
    {
        if (parent != null)
        {
            parent.SkillMoveEvent(number);
        }
    }

    public virtual void SlowEvent(int number)
    {
        if (parent != null)
        {
            parent.SlowEvent(number);
        }
    }

    public virtual void SoundEvent(int number)
    {
        if (parent != null)
        {
            parent.SoundEvent(number);
        }
    }

    public virtual void EffectSoundEvent(string soundName)
    {
        // Event sounds are silenced on the map selection scene.
        if (MainController.eCurSCENE == E_SCENE.eSCENE_SELECT_MAP)
            return;

        MainController.soundMgr.PlaySoundInResource(soundName, 1f);
    }

    public virtual void RandEffectSoundEvent(string soundName)
    {
        // Integer Range excludes the upper bound, so this is 1 or 2; for example, a name of Swing
        // yields Swing1 or Swing2.
        int randValue = UnityEngine.Random.Range(1, 3);
        string paramSoundName = string.Format("{0}{1}", soundName, randValue);
        MainController.soundMgr.PlaySoundInResource(paramSoundName, 1f);
    }

    public virtual void HitEvent(int number)
    {
        if (parent != null)
        {
            parent.HitEvent(number);
        }
    }

    public virtual void SkillHitEvent(int number)
    {
        if (parent != null)
        {
            parent.SkillHitEvent(number);
        }
    }

    public virtual void EmptyHitEvent(int number)
    {
        if (parent != null)
        {
            parent.EmptyHitEvent(number);
        }
    }

    public virtual void TrailEvent(int number)
    {
        if (parent != null)
        {
            parent.TrailEvent(number);
        }
    }

    /// <summary>
    /// The lower-case spelling maps to the same TrailEvent, so clips keyed with either name behave
    /// alike.
    /// </summary>
    public virtual void Trailevent(int value)
    {
        if (parent != null)
        {
            parent.TrailEvent(value);
        }
    }

    public virtual void EffectEvent(string effectName)
    {
        if (parent != null)
        {
            parent.EffectEvent(effectName);
        }
    }

    public virtual void StealEffectEvent(string effectName)
    {
        if (parent != null)
        {
            parent.StealEffectEvent(effectName);
        }
    }

    public virtual void CameraShakeHEvent(float number)
    {
        if (parent != null)
        {
            parent.CameraShakeHEvent(number);
        }
    }

    public virtual void CameraShakeVEvent(float number)
    {
        if (parent != null)
        {
            parent.CameraShakeVEvent(number);
        }
    }

    public virtual void CameraShakeHVEvent(float number)
    {
        if (parent != null)
        {
            parent.CameraShakeHVEvent(number);
        }
    }

    /// <summary>
    /// Takes a string parameter, unlike the float-based H, V and HV shake events above.
    /// </summary>
    public virtual void CameraShakeEvent(string pParameta)
    {
        if (parent != null)
        {
            parent.CameraShakeEvent(pParameta);
        }
    }

    public virtual void CameraFovEvent(float number)
    {
        if (parent != null)
        {
            parent.CameraFovEvent(number);
        }
    }

    public virtual void WeaponDeleteEvent(string weaponName)
    {
        if (parent != null)
        {
            parent.WeaponDeleteEvent(weaponName);
        }
    }

    /// <summary>
    /// Despite its name, the argument is a string and is passed on as is.
    /// </summary>
    public virtual void WeaponShowEvent(string number)
    {
        if (parent != null)
        {
            parent.WeaponShowEvent(number);
        }
    }
}
