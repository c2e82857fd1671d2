/*
 * Shows one timed account buff as an icon, an optional tier number and a countdown, and destroys
 * its own object once the buff ends. SetInfo stores the end time and loads an icon from Resources
 * chosen by buff type; Update then refreshes the countdown each frame against DataManager.dtNow
 * until that time is reached. The static HasBuff maps the buff strings in
 * DataManager.AccData.arrAccountBuff onto the enum, so callers can ask whether the account's buff
 * list holds an entry of a given type. Awake hides the icon and tier label, so nothing shows until
 * SetInfo finds a texture.
 */
using UnityEngine;
using System;

public class NGUIAccountBuff : MonoBehaviour
{
  /// <summary>
  /// The four ADJUTANT3 to ADJUTANT6 values share the star icon and differ only by the tier number
  /// shown; DOMINIONABILITYRATE_UP and DOMINIONABILITYRATE_DOWN share one icon.
  /// </summary>
  public enum EBuffType : int
  {
    NONE = 0,
    RUBY = 1,
    GOLD = 2,
    EXP = 3,
    ADJUTANTSALE = 4,
    ADJUTANT3 = 5,
    ADJUTANT4 = 6,
    ADJUTANT5 = 7,
    ADJUTANT6 = 8,
    DEDUCT_RICE = 9,
    ADJUTANT_EQUIP_SALE = 10,
    DOMINIONABILITYRATE_UP = 11,
    DOMINIONABILITYRATE_DOWN = 12,
  }

  private const int kRefreshCount = 5;

  public UITexture buffTexture;
  public UILabel timeLabel;
  public UILabel tierLabel;

  protected System.DateTime endDate;
  protected bool m_bInit = false;
  protected EBuffType m_Type = EBuffType.NONE;
  /// <summary>
  /// Set once the end time is reached, so Update stops calling UpdateRemainTime.
  /// </summary>
  bool m_bTimeOver = false;

  void Awake()
  {
    m_bInit = true;
    NGUITools.SetActive(buffTexture.gameObject, false);
    NGUITools.SetActive(tierLabel.gameObject, false);
  }

  public void SetInfo(System.DateTime endDate, EBuffType type)
  {
    NGUITools.SetActive(buffTexture.gameObject, false);
    NGUITools.SetActive(tierLabel.gameObject, false);

    this.endDate = endDate;

    // Only the star branches below write a tier, so clearing it here is what lets the check after
    // the chain hide the label for every other type.
    tierLabel.text = string.Empty;

    string path = "Images/UI/New/";
    // NONE or any unmatched type leaves the path as the bare folder.
    if( type == EBuffType.RUBY ) path += "UI_Buff_Jewel";
    else if( type == EBuffType.GOLD ) path += "UI_Buff_Gold";
    else if( type == EBuffType.EXP ) path += "UI_Buff_Exp";
    else if( type == EBuffType.ADJUTANTSALE ) path += "UI_Buff_Adjutant";
    else if( type == EBuffType.DEDUCT_RICE ) path += "UI_Buff_Rice";
    else if( type == EBuffType.ADJUTANT_EQUIP_SALE ) path += "UI_Buff_Adjutant_Equip";
    else if( type == EBuffType.DOMINIONABILITYRATE_UP ) path += "UI_Buff_DominionAbility";
    else if( type == EBuffType.DOMINIONABILITYRATE_DOWN ) path += "UI_Buff_DominionAbility";
    else if( type == EBuffType.ADJUTANT3 )
    {
      path += "UI_Buff_Star";
      tierLabel.text = "3";
    }
    else if( type == EBuffType.ADJUTANT4 )
    {
      path += "UI_Buff_Star";
      tierLabel.text = "4";
    }
    else if( type == EBuffType.ADJUTANT5 )
    {
      path += "UI_Buff_Star";
      tierLabel.text = "5";
    }
    else if( type == EBuffType.ADJUTANT6 )
    {
      path += "UI_Buff_Star";
      tierLabel.text = "6";
    }
    NGUITools.SetActive(tierLabel.gameObject, !string.IsNullOrEmpty(tierLabel.text));

    // If the load returns null, the icon stays hidden from the top of this method.
    Texture2D t = Resources.Load<Texture2D>(path);
    if( t != null )
    {
      NGUITools.SetActive(buffTexture.gameObject, true);
      buffTexture.mainTexture = t;
    }
  }

  void Update()
  {
    if( m_bTimeOver == false )
    {
      UpdateRemainTime();
    }
  }

  void UpdateRemainTime()
  {
    // A negative result means the current time is still before endDate.
    int result = DateTime.Compare(DataManager.dtNow, endDate);
    if(result < 0)
    {
      // The subtraction runs now minus end, so every component is negative or zero; Mathf.Abs
      // turns each into the remaining amount. For 1 day 3 hours left, diff is -1.03:00:00, giving
      // remainDays 1, so the label shows 1 followed by the Days text.
      System.TimeSpan diff = DataManager.dtNow.Subtract(endDate);

      int remainDays = Mathf.Abs(diff.Days);
      int remainHours = Mathf.Abs(diff.Hours);
      int remainMinutes = Mathf.Abs(diff.Minutes);
      int remainSeconds = Mathf.Abs(diff.Seconds);

      // Only the largest nonzero unit is shown, so 2 hours 40 minutes displays as 2 hours.
      if( remainDays > 0 )
      {
        timeLabel.text = string.Format("{0}{1}",remainDays, DataManager.TEXT("Days"));
      }
      else if( remainHours > 0 )
      {
        timeLabel.text = string.Format("{0}{1}",remainHours, DataManager.TEXT("Hours"));
      }
      else if( remainMinutes > 0 )
      {
        timeLabel.text = string.Format("{0}{1}",remainMinutes, DataManager.TEXT("Minutes"));
      }
      else if( remainSeconds > 0 )
      {
        timeLabel.text = string.Format("{0}{1}",remainSeconds, DataManager.TEXT("Seconds"));
      }
      else
      {
        // Reached when less than a whole second remains.
        timeLabel.text = string.Empty;
      }
    }
    else
    {
      m_bTimeOver = true;
      GameObject.DestroyImmediate(this.gameObject);
    }
  }


  public static bool HasBuff(EBuffType type)
  {
    // Returns on the first match. An entry whose string matches none of the known names maps to
    // NONE, so HasBuff(EBuffType.NONE) is true whenever such an entry exists.
    for( int i=0; i<DataManager.AccData.arrAccountBuff.Count; ++i )
    {
      stAccountBuff buff = (stAccountBuff)DataManager.AccData.arrAccountBuff[i];

      EBuffType typeToCheck = EBuffType.NONE;
      if( string.Compare(buff.strBuffType, "EF_JEWEL_FLATRATE_GAIN") == 0 )
      {
        typeToCheck = EBuffType.RUBY;
      }
      else if( string.Compare(buff.strBuffType, "EF_GOLD_UP_RATE") == 0 )
      {
        typeToCheck = EBuffType.GOLD;
      }
      else if( string.Compare(buff.strBuffType, "EF_EXP_UP_RATE") == 0 )
      {
        typeToCheck = EBuffType.EXP;
      }
      else if( string.Compare(buff.strBuffType, "EF_ADJUTANT_PREMIUM_SALE") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANTSALE;
      }
      else if( string.Compare(buff.strBuffType, "ADJUTANT_STAR3") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANT3;
      }
      else if( string.Compare(buff.strBuffType, "ADJUTANT_STAR4") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANT4;
      }
      else if( string.Compare(buff.strBuffType, "ADJUTANT_STAR5") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANT5;
      }
      else if( string.Compare(buff.strBuffType, "ADJUTANT_STAR6") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANT6;
      } 
      else if( string.Compare(buff.strBuffType, "EF_DEDUCT_RICE") == 0 )
      {
        typeToCheck = EBuffType.DEDUCT_RICE;
      } 
      else if( string.Compare(buff.strBuffType, "EF_ADJUTANT_PREMIUM_EQUIP_SALE") == 0 )
      {
        typeToCheck = EBuffType.ADJUTANT_EQUIP_SALE;
      }
      else if( string.Compare(buff.strBuffType, "EF_DOMINIONABILITYRATE_UP") == 0 )
      {
        typeToCheck = EBuffType.DOMINIONABILITYRATE_UP;
      }
      else if( string.Compare(buff.strBuffType, "EF_DOMINIONABILITYRATE_DOWN") == 0 )
      {
        typeToCheck = EBuffType.DOMINIONABILITYRATE_DOWN;
      }

      if( typeToCheck == type )
      {
        return true;
      }
    }
    return false;
  }



}
