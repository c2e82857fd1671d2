/// <summary>
/// Static helpers for the game's NGUI screens, many of them guarding and applying adjutant moves
/// between character slots and dominion posts. The check methods look up adjutants and their data
/// rows through DataManager. When a move breaks a rule they show a localized NGUIMessageBox and
/// return false. The OnFinished methods then write the resulting swap back into character slots,
/// dominion officer arrays and each adjutant's iDomination and isBind. A land-position check chain
/// runs as a hand-stepped iterator held in the static sm_cr and is resumed by dialog callbacks,
/// while smaller helpers cover slang masking, camera aspect fitting, a one-shot PlayerPrefs result,
/// shop timers, hashing, Base64, Hangul syllables and cached Unity yield instructions.
/// </summary>
public class NGUIGameUtils
{
	/// <summary>
	/// Unity colour with RGB 147, 0 and 197 out of 255; the three-argument constructor leaves alpha
	/// at 1.
	/// </summary>
	public static UnityEngine.Color defaultItemOptionColor = new UnityEngine.Color(147f / 255f, 0f, 197f / 255f);
	/// <summary>
	/// RGB 255, 180 and 0 out of 255 with alpha 1; it is read through decToHex.
	/// </summary>
	public static UnityEngine.Color defaultItemOptionColor2 = new UnityEngine.Color(1f, 180f / 255f, 0f);
	// grade colours after white, green and blue: grade 6 purple, grade 7 orange (the option colours above)
	public static UnityEngine.Color hexToDec { get { return defaultItemOptionColor; } }
	/// <summary>
	/// Returns the same colour as hexToDec, so changing defaultItemOptionColor changes both
	/// properties.
	/// </summary>
	public static UnityEngine.Color starGreenTextcolor { get { return defaultItemOptionColor; } }
	public static UnityEngine.Color decToHex { get { return defaultItemOptionColor2; } }
	/// <summary>
	/// Asterisk masks indexed by length minus one: FilteringSlangWord picks entry n-1 for an
	/// n-letter match, capped at the last, five-star entry.
	/// </summary>
	private static string[] slangWords = new string[]
	{
		"*",
		"**",
		"***",
		"****",
		"*****"
	};
	/// <summary>
	/// Iterator of the land-position check chain in progress. CheckChangeAdjutantLandPosition
	/// replaces it, NextCheck advances it from dialog callbacks and EndCheck clears it, so only one
	/// chain is tracked at a time.
	/// </summary>
	private static System.Collections.IEnumerator sm_cr;
	/// <summary>
	/// Maps the DataManager.CheckAdjutantState code to a pass or a refusal dialog. Codes 0 and 9
	/// pass, and code 10 passes unless checkInnRest is set. Every other code shows a confirm box
	/// titled caption with the matching text and returns false, with unknown codes getting the
	/// invalid-state text.
	/// </summary>
	public static bool CheckAdjutantStateMessageBox(stAdjutant adjutant, string caption, bool checkInnRest = false)
	{
		int state = DataManager.CheckAdjutantState(adjutant.strID, checkInnRest);
		string message;
		if (state == 0)
		{
			return true;
		}
		if (state == 1)
		{
			message = DataManager.TEXT("Already adjutant equipped.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 2)
		{
			message = DataManager.TEXT("The wounded adjutant can not be appointed.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 3)
		{
			message = DataManager.TEXT("Already dominion adjutant.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 4)
		{
			message = DataManager.TEXT("Already dispatch adjutant.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 5)
		{
			message = DataManager.TEXT("Already reinforce adjutant.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 6)
		{
			message = DataManager.TEXT("Remove adjutant recently.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else if (state == 7)
		{
			message = DataManager.TEXT("Registered adjutant in auction.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			if (state == 9)
			{
				return true;
			}
			if (state == 10)
			{
				if (!checkInnRest)
				{
					return true;
				}
				// Hours and Minutes are TimeSpan components, not totals, and Abs keeps them
				// positive whichever way the subtraction falls. For example, a rest ending 1 h 25
				// min from now fills the {0} and {1} slots with 1 and 25.
				int hours = UnityEngine.Mathf.Abs((adjutant.timeInnRest - DataManager.dtNow).Hours);
				int minutes = UnityEngine.Mathf.Abs((adjutant.timeInnRest - DataManager.dtNow).Minutes);
				message = string.Format(DataManager.TEXT("Inn Rest Remain Time {0} {1}"), hours, minutes);
				NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
			else
			{
				message = DataManager.TEXT("Invalid adjutant state.");
				NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
		}
		// Reached by every code that showed a dialog.
		return false;
	}
	/// <summary>
	/// Battle-entry check that blocks only codes 2 to 5. Any other code returns true with no
	/// dialog, including codes that CheckAdjutantStateMessageBox refuses.
	/// </summary>
	public static bool CheckAdjutantPossibleEnterTheBattle(stAdjutant adjutant, string caption, EventDelegate onClose = null)
	{
		int state = DataManager.CheckAdjutantState(adjutant.strID, false);
		// An empty message means the code passed; the IsNullOrEmpty test below relies on that.
		string message = string.Empty;
		if (state == 2)
		{
			message = DataManager.TEXT("The wounded adjutant can not be fought.");
		}
		else if (state == 3)
		{
			message = DataManager.TEXT("Already dominion adjutant.");
		}
		else if (state == 4)
		{
			message = DataManager.TEXT("Already dispatch adjutant.");
		}
		else if (state == 5)
		{
			message = DataManager.TEXT("Already reinforce adjutant.");
		}
		if (!string.IsNullOrEmpty(message))
		{
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			if (onClose != null)
			{
				// onClose goes into the third and fourth event slots of the box, and the first two
				// stay empty.
				messageBox.registerEvent(null, null, onClose, onClose);
			}
			return false;
		}
		return true;
	}
	/// <summary>
	/// Validates putting adjutant into slotIndex of character, which is treated as having two
	/// slots. A missing data row fails with no dialog. A blocking state, a data name equal to the
	/// character's basic strID, or a different adjutant of the same data name in the other slot
	/// fails with a dialog.
	/// </summary>
	public static bool CheckEquipAdjutant(int slotIndex, stCharacter character, stAdjutant adjutant, string caption)
	{
		// Slot 0 pairs with 1 and any other index pairs with 0, so a negative slotIndex compares
		// against slot 0.
		int otherSlot = (slotIndex != 0) ? 0 : 1;
		stAdjutantData adjutantData;
		if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
		{
			return false;
		}
		if (!NGUIGameUtils.CheckAdjutantStateMessageBox(adjutant, caption, false))
		{
			return false;
		}
		stCharacterBasic characterBasic;
		// If the basic character row is missing, the same-name test is skipped rather than
		// failing.
		if (DataManager.GetBasicCharacter(character.strKey, out characterBasic) && adjutantData.name == characterBasic.strID)
		{
			string message = DataManager.TEXT("You can not use same character name.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return false;
		}
		stAdjutant otherAdjutant;
		stAdjutantData otherData;
		// The strID test lets the same adjutant already sit in the other slot without counting as
		// a clash. An empty or unknown other slot makes GetAdjutant fail and skips the test.
		if (DataManager.GetAdjutant(character.Adjutant[otherSlot], out otherAdjutant) && DataManager.GetAdjutantData(otherAdjutant.strDefaultKey, out otherData) && otherAdjutant.strID != adjutant.strID && otherData.name == adjutantData.name)
		{
			string message2 = DataManager.TEXT("Already exist same adjutant name.");
			NGUIMessageBox.CreateMessageBox(caption, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return false;
		}
		return true;
	}
	public static bool IsBindsAdjutant(string adjutantUid)
	{
		stAdjutant adjutant;
		// An adjutant counts as bound when either isBind or isBind2 is set.
		return DataManager.GetAdjutant(adjutantUid, out adjutant) && (adjutant.isBind || adjutant.isBind2);
	}
	/// <summary>
	/// Asks before equipping an adjutant that is not yet bound; an already bound adjutant runs
	/// onConfirm at once. message replaces the default question text. An unknown uid logs an error
	/// and runs nothing.
	/// </summary>
	public static void CreateBindsAdjutantMessageBox(string adjutantUid, EventDelegate onConfirm, string message = null)
	{
		stAdjutant adjutant;
		if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			DataManager.DebugLogError("[CreateBindsAdjutantMessageBox] Invalid adjutant uid = " + adjutantUid);
			return;
		}
		if (!adjutant.isBind && !adjutant.isBind2)
		{
			string caption = DataManager.TEXT("Adjutant Binds");
			if (message == null)
			{
				message = DataManager.TEXT("The Adjutant is binds when equipped. Do you want to continue?");
			}
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			// onConfirm fills the first event slot, so on this path it runs only through the box.
			messageBox.registerEvent(onConfirm, null, null, null);
		}
		else if (onConfirm != null)
		{
			onConfirm.Execute();
		}
	}

	/// <summary>
	/// Dispatch variant for several adjutants: one unbound adjutant is enough to show a single
	/// Yes/No box. A null array counts as all bound, so both callbacks run directly. An unknown uid
	/// logs and returns before any box or callback.
	/// </summary>
	public static void CreateBindsAdjutantMessageBox_Dispatch(string[] adjutantUids, EventDelegate onConfirm, EventDelegate onAfter = null)
	{
		bool hasUnbound = false;
		if (adjutantUids != null)
		{
			for (int i = 0; i < adjutantUids.Length; i++)
			{
				stAdjutant adjutant;
				if (!DataManager.GetAdjutant(adjutantUids[i], out adjutant))
				{
					DataManager.DebugLogError("[CreateBindsAdjutantMessageBox_Dispatch] Invalid adjutant uid = " + adjutantUids[i]);
					return;
				}
				if (!adjutant.isBind && !adjutant.isBind2)
				{
					hasUnbound = true;
					// The first unbound adjutant decides the outcome, so the uids after it are not
					// looked up.
					break;
				}
			}
		}
		if (hasUnbound)
		{
			string caption = DataManager.TEXT("Adjutant Binds");
			string message = DataManager.TEXT("You have adjutants who binds when dispatch. Do you want to continue?");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			// onAfter takes the second event slot. When no box is shown, onConfirm runs before
			// onAfter.
			messageBox.registerEvent(onConfirm, onAfter, null, null);
		}
		else
		{
			if (onConfirm != null)
			{
				onConfirm.Execute();
			}
			if (onAfter != null)
			{
				onAfter.Execute();
			}
		}
	}
	/// <summary>
	/// Battle-entry variant: unlike the dispatch version, an unknown uid is logged and skipped and
	/// the scan goes on. The list is passed by ref but only read.
	/// </summary>
	public static void CreateBindsAdjutantMessageBox_Entrance(ref System.Collections.Generic.List<string> adjutantUids, EventDelegate onConfirm)
	{
		bool hasUnbound = false;
		for (int i = 0; i < adjutantUids.Count; i++)
		{
			stAdjutant adjutant;
			if (!DataManager.GetAdjutant(adjutantUids[i], out adjutant))
			{
				DataManager.DebugLogError("[CreateBindsAdjutantMessageBox_Entrance] Invalid adjutant uid = " + adjutantUids[i]);
			}
			else if (!adjutant.isBind && !adjutant.isBind2)
			{
				hasUnbound = true;
				break;
			}
		}
		if (hasUnbound)
		{
			string caption = DataManager.TEXT("Adjutant Binds");
			string message = DataManager.TEXT("You have adjutants who binds when enter the battle. Do you want to continue?");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			messageBox.registerEvent(onConfirm, null, null, null);
		}
		else
		{
			if (onConfirm != null)
			{
				onConfirm.Execute();
			}
		}
	}
	/// <summary>
	/// Name check for equipping newAdjutantUid on character when it may come from otherCharacter,
	/// whose slot then receives currentAdjutantUid. It returns 0 when the move is allowed or cannot
	/// be checked. It returns 1 when a checked adjutant's data name equals the receiving
	/// character's strKey, and 2 when the receiving character already has another adjutant of that
	/// data name.
	/// </summary>
	public static int IsPossbileEquipName(stCharacter character, stCharacter otherCharacter, string currentAdjutantUid, string newAdjutantUid)
	{
		// A move within one character keeps the same set of names, so no name check is made.
		if (character != null && otherCharacter != null && character == otherCharacter)
		{
			return 0;
		}
		// Pass 0 checks the new adjutant against character, and pass 1 checks the displaced
		// current adjutant against otherCharacter. For example, if A holds X and B holds Y,
		// equipping Y on A tests Y against A and then X against B.
		for (int i = 0; i < 2; i++)
		{
			stCharacter checkCharacter;
			string checkUid;
			if (i == 0)
			{
				checkCharacter = character;
				checkUid = newAdjutantUid;
			}
			else
			{
				checkCharacter = otherCharacter;
				checkUid = currentAdjutantUid;
			}
			// A null character or an empty uid skips the pass. An unknown uid or data row ends the
			// whole check with 0.
			if (checkCharacter != null && !string.IsNullOrEmpty(checkUid))
			{
				stAdjutant checkAdjutant;
				if (!DataManager.GetAdjutant(checkUid, out checkAdjutant))
				{
					return 0;
				}
				stAdjutantData checkData;
				if (!DataManager.GetAdjutantData(checkAdjutant.strDefaultKey, out checkData))
				{
					return 0;
				}
				if (checkCharacter.strKey == checkData.name)
				{
					return 1;
				}
				for (int j = 0; j < checkCharacter.Adjutant.Length; j++)
				{
					stAdjutant equippedAdjutant;
					if (DataManager.GetAdjutant(checkCharacter.Adjutant[j], out equippedAdjutant))
					{
						stAdjutantData equippedData;
						if (DataManager.GetAdjutantData(equippedAdjutant.strDefaultKey, out equippedData))
						{
							if (equippedData.name == checkData.name)
							{
								// The adjutant about to leave this character does not count as a
								// clash unless it is the checked adjutant itself. That is
								// currentAdjutantUid for character and newAdjutantUid for
								// otherCharacter.
								if ((checkCharacter == character && currentAdjutantUid == equippedAdjutant.strID) || (checkCharacter == otherCharacter && newAdjutantUid == equippedAdjutant.strID))
								{
									if (equippedAdjutant.strID == checkAdjutant.strID)
									{
										return 2;
									}
								}
								else
								{
									return 2;
								}
							}
						}
					}
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Simulates the slot change on a copy and tests whether the adjutant cost still fits. The copy
	/// carries only the slot array, strKey, nLevel and nGrade, which are the fields
	/// GetCurAdjutantCost and GetMaxAdjutantCost see. A null character passes.
	/// </summary>
	public static bool IsPossibleEquipCost(stCharacter character, stCharacter otherCharacter, string removedUid, string addedUid)
	{
		if (character == null)
		{
			return true;
		}
		// A fresh stCharacter keeps the real character untouched while slots are rewritten.
		stCharacter simulated = new stCharacter();
		simulated.Adjutant = new string[character.Adjutant.Length];
		for (int i = 0; i < character.Adjutant.Length; i++)
		{
			simulated.Adjutant[i] = character.Adjutant[i];
		}
		simulated.strKey = character.strKey;
		simulated.nLevel = character.nLevel;
		simulated.nGrade = character.nGrade;
		for (int j = 0; j < simulated.Adjutant.Length; j++)
		{
			// Only the first slot holding removedUid is replaced. If removedUid is not found,
			// nothing changes and the current cost is tested as is.
			if (simulated.Adjutant[j] == removedUid)
			{
				// When both arguments are the same character, the slot is left unchanged and the
				// existing cost is checked.
				if (character != otherCharacter)
				{
					simulated.Adjutant[j] = addedUid;
				}
				break;
			}
		}
		// A cost exactly at the maximum still passes; for example, a cost of 10 against a maximum
		// of 10 returns true.
		if (simulated.GetCurAdjutantCost() > simulated.GetMaxAdjutantCost())
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Full flow for equipping adjutantUid into slotIndex of character. It runs CheckEquipAdjutant,
	/// the name check, a cost check on both characters in the swap and, for an appointed adjutant,
	/// a check on the post it would leave. The first failure shows a confirm box and stops. Passing
	/// every check ends in CreateBindsAdjutantMessageBox, whose confirmation runs onConfirm.
	/// </summary>
	public static void AdjutantEnterTheBattle(int slotIndex, string adjutantUid, stCharacter character, EventDelegate.Callback onConfirm)
	{
		stAdjutant adjutant;
		if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			return;
		}
		stDominion dominion = null;
		stDominionLand dominionLand = default(stDominionLand);
		// Index of the post in the capital or a land, or -1 when not appointed. dominion is set
		// for the capital and dominionLand for a land.
		int appointIndex = NGUIGameUtils.GetDominionCapitalOrLand(adjutantUid, out dominion, out dominionLand);
		stCharacter equippedCharacter;
		int equippedSlot;
		// equippedCharacter is the character currently wearing this adjutant, if any; it receives
		// currentUid in the swap.
		DataManager.GetCharacterByEquipedAdjutant(adjutant.strID, out equippedCharacter, out equippedSlot);
		string currentUid;
		// A negative slotIndex means no slot is replaced, so currentUid stays empty.
		if (slotIndex >= 0)
		{
			currentUid = character.Adjutant[slotIndex];
		}
		else
		{
			currentUid = string.Empty;
		}
		string caption = DataManager.TEXT("Adjutant Info");
		string message = string.Empty;
		bool equipable = NGUIGameUtils.CheckEquipAdjutant(slotIndex, character, adjutant, caption);
		if (!equipable)
		{
			return;
		}
		int nameResult = NGUIGameUtils.IsPossbileEquipName(character, equippedCharacter, currentUid, adjutantUid);
		if (nameResult != 0)
		{
			if (nameResult == 1)
			{
				// Result 1 re-reads both adjutants to name them in the message. When currentUid is
				// empty or unknown, the method returns here without a dialog.
				if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
				{
					return;
				}
				stAdjutantData adjutantData;
				if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
				{
					return;
				}
				stAdjutant currentAdjutant;
				if (!DataManager.GetAdjutant(currentUid, out currentAdjutant))
				{
					return;
				}
				stAdjutantData currentData;
				if (!DataManager.GetAdjutantData(currentAdjutant.strDefaultKey, out currentData))
				{
					return;
				}
				message = DataManager.TEXT("You can not use same character name.");
				message += "\n\n";
				message += string.Format(DataManager.TEXT("{0}'s adjutant {1}"), DataManager.TEXT(character.strKey), DataManager.TEXT(adjutantData.name));
				message += "\n";
				message += string.Format(DataManager.TEXT("{0}'s adjutant {1}"), DataManager.TEXT(equippedCharacter.strKey), DataManager.TEXT(currentData.name));
			}
			else
			{
				// Result 2 lists every adjutant of both characters so the player can see the
				// repeated name.
				message = DataManager.TEXT("Already exist same adjutant name.");
				message += "\n\n";
				if (character != null)
				{
					for (int i = 0; i < character.Adjutant.Length; i++)
					{
						stAdjutant slotAdjutant;
						if (DataManager.GetAdjutant(character.Adjutant[i], out slotAdjutant))
						{
							stAdjutantData slotData;
							if (DataManager.GetAdjutantData(slotAdjutant.strDefaultKey, out slotData))
							{
								message += string.Format(DataManager.TEXT("{0}'s adjutant {1}"), DataManager.TEXT(character.strKey), DataManager.TEXT(slotData.name));
								message += "\n";
							}
						}
					}
				}
				if (equippedCharacter != null)
				{
					for (int j = 0; j < equippedCharacter.Adjutant.Length; j++)
					{
						stAdjutant otherSlotAdjutant;
						if (DataManager.GetAdjutant(equippedCharacter.Adjutant[j], out otherSlotAdjutant))
						{
							stAdjutantData otherSlotData;
							if (DataManager.GetAdjutantData(otherSlotAdjutant.strDefaultKey, out otherSlotData))
							{
								message += string.Format(DataManager.TEXT("{0}'s adjutant {1}"), DataManager.TEXT(equippedCharacter.strKey), DataManager.TEXT(otherSlotData.name));
								message += "\n";
							}
						}
					}
				}
			}
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		// Both sides of the swap are checked: character loses currentUid and gains adjutantUid,
		// and equippedCharacter loses adjutantUid and gains currentUid. A null equippedCharacter
		// passes its side.
		if (!NGUIGameUtils.IsPossibleEquipCost(character, equippedCharacter, currentUid, adjutantUid) || !NGUIGameUtils.IsPossibleEquipCost(equippedCharacter, character, adjutantUid, currentUid))
		{
			message = DataManager.TEXT("Adjutant cost is over.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		// iDomination > 0 means the adjutant is appointed to a dominion, so its post is taken over by the
		// displaced adjutant and is checked for name clashes.
		if ((int)adjutant.iDomination > 0)
		{
			message = string.Empty;
			// The post set is the whole officer array of the capital or land the adjutant sits in.
			string[] appointedUids = null;
			if (dominion != null)
			{
				appointedUids = dominion.strAdjutantUID;
			}
			else
			{
				appointedUids = dominionLand.strAdjutantUID;
			}
			if (appointedUids == null)
			{
				return;
			}
			stAdjutant replacedAdjutant;
			stAdjutantData replacedData;
			// The displaced adjutant would take over the vacated post, so its name is compared
			// with every officer of that post set.
			if (!string.IsNullOrEmpty(currentUid) && DataManager.GetAdjutant(currentUid, out replacedAdjutant) && DataManager.GetAdjutantData(replacedAdjutant.strDefaultKey, out replacedData))
			{
				for (int k = 0; k < appointedUids.Length; k++)
				{
					stAdjutant appointedAdjutant;
					stAdjutantData appointedData;
					if (DataManager.GetAdjutant(appointedUids[k], out appointedAdjutant) && DataManager.GetAdjutantData(appointedAdjutant.strDefaultKey, out appointedData) && replacedData.name == appointedData.name)
					{
						bool conflict = true;
						// At the vacated index the officer is the adjutant being moved, so that
						// name is skipped unless the displaced adjutant is that same adjutant.
						if (appointIndex == k && replacedAdjutant.strID != appointedAdjutant.strID)
						{
							conflict = false;
						}
						if (conflict)
						{
							message = DataManager.TEXT("Already exist same adjutant name.");
							stDominion conflictDominion;
							stDominionLand conflictLand;
							// Finds which capital or land holds the clashing officer, so the land
							// can be named in the message.
							int conflictIndex = NGUIGameUtils.GetDominionCapitalOrLand(appointedUids[k], out conflictDominion, out conflictLand);
							DataManager.DebugLog("dominionAppointIndex : " + conflictIndex);
							int landId;
							if (conflictDominion != null)
							{
								landId = conflictDominion.nLandIndex;
							}
							else
							{
								landId = conflictLand.nLandIndex;
							}
							stDominionLandData landData;
							if (DataManager.GetDominionLandData(landId, out landData))
							{
								message += "\n\n";
								message += string.Format(DataManager.TEXT("Dominion {0}'s {1} {2}"), DataManager.TEXT(landData.landName), NGUIGameUtils.GetDominionOfficerName(k), DataManager.TEXT(appointedData.name));
							}
							NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
							return;
						}
					}
				}
			}
			bool hasOtherOfficers = false;
			// Only a governor in slot 0 with at least one other occupied officer slot leads to the
			// extra warning. The literal string "null" counts as empty, as it does elsewhere in
			// this class.
			if (appointedUids != null && appointedUids[0] == adjutant.strID)
			{
				for (int l = 1; l < appointedUids.Length; l++)
				{
					if (!string.IsNullOrEmpty(appointedUids[l]) && !(appointedUids[l] == "null"))
					{
						hasOtherOfficers = true;
						break;
					}
				}
			}
			if (hasOtherOfficers)
			{
				// When a displaced adjutant will fill the governor post, the officers stay, so
				// only the binding question is asked.
				if (!string.IsNullOrEmpty(currentUid) && !(currentUid == "null"))
				{
					NGUIGameUtils.CreateBindsAdjutantMessageBox(adjutant.strID, new EventDelegate(onConfirm), null);
					return;
				}
				message = DataManager.TEXT("(When governor fired, adjutant also removed.)");
				// Parentheses in the localized text are stripped before display.
				message = message.Replace("(", string.Empty);
				message = message.Replace(")", string.Empty);
				// This Yes/No box takes the place of the binding question, so confirming runs
				// onConfirm directly.
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				messageBox.registerEvent(new EventDelegate(onConfirm), null, null, null);
			}
			else
			{
				NGUIGameUtils.CreateBindsAdjutantMessageBox(adjutant.strID, new EventDelegate(onConfirm), null);
			}
		}
		else
		{
			NGUIGameUtils.CreateBindsAdjutantMessageBox(adjutant.strID, new EventDelegate(onConfirm), null);
		}
	}
	/// <summary>
	/// Applies a confirmed equip of adjutantUid into slotIndex of character. An appointed adjutant
	/// swaps places with the slot's previous adjutant in the capital or a land. Otherwise the
	/// previous adjutant goes to whichever character wore adjutantUid. In both cases the moved
	/// adjutant ends up bound.
	/// </summary>
	public static void OnFinishedEquipAdjutant(string adjutantUid, stCharacter character, int slotIndex)
	{
		// Read before any write, because the slot is overwritten below.
		string previousUid = character.Adjutant[slotIndex];
		stAdjutant adjutant;
		stCharacter equippedCharacter;
		int equippedSlot;
		// Looked up before the slot changes, so equippedSlot still points at adjutantUid.
		DataManager.GetCharacterByEquipedAdjutant(adjutantUid, out equippedCharacter, out equippedSlot);
		if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			DataManager.DebugLogError("[OnFinishedEquipAdjutant] " + adjutantUid + "not founds.");
			return;
		}
		stDominion dominion = null;
		stDominionLand dominionLand = default(stDominionLand);
		// For an appointed adjutant, the dominion post and the character slot swap contents. The
		// adjutant that leaves the post gets iDomination = 1 and the one that enters the character slot gets
		// iDomination = 0.
		if ((int)adjutant.iDomination > 0)
		{
			if (DataManager.g_UserData.sDominion != null)
			{
				int appointIndex = -1;
				// The capital is searched first, and the lands are scanned only when no capital
				// slot holds the adjutant.
				for (int i = 0; i < DataManager.g_UserData.sDominion.strAdjutantUID.Length; i++)
				{
					if (DataManager.g_UserData.sDominion.strAdjutantUID[i] == adjutantUid)
					{
						DataManager.g_UserData.sDominion.strAdjutantUID[i] = previousUid;
						character.Adjutant[slotIndex] = adjutantUid;
						appointIndex = i;
						dominion = DataManager.g_UserData.sDominion;
						break;
					}
				}
				if (appointIndex == -1)
				{
					for (int i = 0; i < DataManager.g_UserData.dominionLandList.Count; i++)
					{
						stDominionLand land = (stDominionLand)DataManager.g_UserData.dominionLandList[i];
						for (int j = 0; j < land.strAdjutantUID.Length; j++)
						{
							if (land.strAdjutantUID[j] == adjutantUid)
							{
								land.strAdjutantUID[j] = previousUid;
								character.Adjutant[slotIndex] = adjutantUid;
								// The changed land is written back through SetDominionLand; the
								// capital branch makes no such call.
								DataManager.SetDominionLand(land);
								dominionLand = land;
								appointIndex = j;
								break;
							}
						}
						if (appointIndex > -1)
						{
							break;
						}
					}
				}
				// When no post is found, neither the character slot nor any iDomination changes,
				// and only the binding below applies.
				if (appointIndex >= 0)
				{
					stAdjutant previousAdjutant;
					if (!string.IsNullOrEmpty(previousUid) && DataManager.GetAdjutant(previousUid, out previousAdjutant))
					{
						previousAdjutant.iDomination = 1;
						DataManager.SetAdjutant(previousAdjutant.strID, previousAdjutant);
					}
					if (!string.IsNullOrEmpty(adjutantUid))
					{
						adjutant.iDomination = 0;
						DataManager.SetAdjutant(adjutant.strID, adjutant);
						// Emptying the governor post in slot 0 releases the whole post set: every
						// officer gets iDomination 0 and every slot is cleared. For example, a
						// capital governor equipped into an empty character slot leaves all of
						// that capital's slots empty.
						if (appointIndex == 0 && (string.IsNullOrEmpty(previousUid) || previousUid == "null"))
						{
							string[] appointedUids = null;
							if (dominion != null)
							{
								appointedUids = dominion.strAdjutantUID;
							}
							else
							{
								appointedUids = dominionLand.strAdjutantUID;
							}
							if (appointedUids == null)
							{
								return;
							}
							for (int i = 0; i < appointedUids.Length; i++)
							{
								stAdjutant officer;
								if (DataManager.GetAdjutant(appointedUids[i], out officer))
								{
									officer.iDomination = 0;
									DataManager.SetAdjutant(officer.strID, officer);
								}
								appointedUids[i] = string.Empty;
							}
						}
					}
				}
			}
		}
		else
		{
			character.Adjutant[slotIndex] = adjutantUid;
			// The previous adjutant moves only when equippedSlot is non-negative; otherwise
			// character just gains the adjutant.
			if (equippedCharacter != null && equippedSlot >= 0)
			{
				equippedCharacter.Adjutant[equippedSlot] = previousUid;
			}
		}
		// The adjutant is fetched again so the binding flag lands on the latest stored copy, after
		// the iDomination changes above.
		if (DataManager.GetAdjutant(adjutant.strID, out adjutant))
		{
			adjutant.isBind = true;
			DataManager.SetAdjutant(adjutant.strID, adjutant);
		}
	}
	/// <summary>
	/// Finds the post holding adjutantUid and returns its slot index, setting dominion for a
	/// capital slot or dominionLand for a land slot. If nothing matches, it returns -1 with both
	/// outputs at their defaults. Lands are searched only when the capital and its officer array
	/// exist.
	/// </summary>
	public static int GetDominionCapitalOrLand(string adjutantUid, out stDominion dominion, out stDominionLand dominionLand)
	{
		dominion = null;
		dominionLand = default(stDominionLand);
		if (DataManager.g_UserData.sDominion != null && DataManager.g_UserData.sDominion.strAdjutantUID != null)
		{
			for (int i = 0; i < DataManager.g_UserData.sDominion.strAdjutantUID.Length; i++)
			{
				if (DataManager.g_UserData.sDominion.strAdjutantUID[i] == adjutantUid)
				{
					dominion = DataManager.g_UserData.sDominion;
					return i;
				}
			}
			for (int j = 0; j < DataManager.g_UserData.dominionLandList.Count; j++)
			{
				stDominionLand land = (stDominionLand)DataManager.g_UserData.dominionLandList[j];
				for (int k = 0; k < land.strAdjutantUID.Length; k++)
				{
					if (land.strAdjutantUID[k] == adjutantUid)
					{
						dominionLand = land;
						return k;
					}
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// Applies a confirmed appointment of adjutantUid into slotUids[slotIndex], where swappedUid is
	/// the adjutant that held that slot. What happens to swappedUid depends on where adjutantUid
	/// came from: a character slot, another post, or nowhere.
	/// </summary>
	public static void OnFinishedAppointAdjutant(string swappedUid, string adjutantUid, string[] slotUids, int slotIndex)
	{
		stAdjutant adjutant;
		if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			DataManager.DebugLogError("[OnFinishedAppointAdjutant] " + adjutantUid + "is not founds.");
			return;
		}
		bool cleared = false;
		// From a character: the swapped adjutant takes the freed character slot and loses its post
		// flag.
		if (DataManager.IsEquipedAdjutant(adjutantUid))
		{
			stCharacter character;
			int equippedSlot;
			if (DataManager.GetCharacterByEquipedAdjutant(adjutantUid, out character, out equippedSlot))
			{
				character.Adjutant[equippedSlot] = swappedUid;
				stAdjutant swappedAdjutant;
				if (!string.IsNullOrEmpty(swappedUid) && DataManager.GetAdjutant(swappedUid, out swappedAdjutant))
				{
					swappedAdjutant.iDomination = 0;
					DataManager.SetAdjutant(swappedAdjutant.strID, swappedAdjutant);
				}
			}
		}
		else if ((int)adjutant.iDomination > 0)
		{
			stDominion dominion = null;
			stDominionLand dominionLand = default(stDominionLand);
			int appointIndex = NGUIGameUtils.GetDominionCapitalOrLand(adjutantUid, out dominion, out dominionLand);
			if (appointIndex < 0)
			{
				DataManager.DebugLogError("[OnFinishedAppointAdjutant] " + adjutantUid + "is not appoint dominion.");
				return;
			}
			string[] appointedUids = null;
			if (dominion != null)
			{
				appointedUids = dominion.strAdjutantUID;
			}
			else
			{
				appointedUids = dominionLand.strAdjutantUID;
			}
			if (appointedUids == null)
			{
				DataManager.DebugLogError("[OnFinishedAppointAdjutant] adjutantUIDs is NULL");
				return;
			}
			// From another post: an empty swap empties the old post and releases its listed entry,
			// the moving adjutant, whose iDomination is set again below. A real swap moves
			// swappedUid into the old post as appointed.
			if (string.IsNullOrEmpty(swappedUid) || swappedUid == "null")
			{
				stAdjutant previousAdjutant;
				if (DataManager.GetAdjutant(appointedUids[appointIndex], out previousAdjutant))
				{
					previousAdjutant.iDomination = 0;
					DataManager.SetAdjutant(previousAdjutant.strID, previousAdjutant);
				}
				appointedUids[appointIndex] = string.Empty;
			}
			else
			{
				stAdjutant swappedAdjutant;
				if (DataManager.GetAdjutant(swappedUid, out swappedAdjutant))
				{
					swappedAdjutant.iDomination = 1;
					DataManager.SetAdjutant(swappedAdjutant.strID, swappedAdjutant);
				}
				appointedUids[appointIndex] = swappedUid;
			}
			// Leaving a governor post empty releases that whole post set.
			if (appointIndex == 0 && (string.IsNullOrEmpty(swappedUid) || swappedUid == "null"))
			{
				// Reference equality is true only when the target slot array is the post set just
				// cleared; in that case the adjutant is not placed back into it.
				cleared = (slotUids == appointedUids);
				for (int i = 0; i < appointedUids.Length; i++)
				{
					stAdjutant officer;
					if (DataManager.GetAdjutant(appointedUids[i], out officer))
					{
						officer.iDomination = 0;
						DataManager.SetAdjutant(officer.strID, officer);
					}
					appointedUids[i] = string.Empty;
				}
			}
		}
		else
		{
			// From nowhere: the swapped adjutant leaves the post and is released.
			stAdjutant swappedAdjutant;
			if (!string.IsNullOrEmpty(swappedUid) && DataManager.GetAdjutant(swappedUid, out swappedAdjutant))
			{
				swappedAdjutant.iDomination = 0;
				DataManager.SetAdjutant(swappedAdjutant.strID, swappedAdjutant);
			}
		}
		// isBind is stored only together with the placement below; when cleared is true it is not
		// saved.
		adjutant.isBind = true;
		if (!cleared)
		{
			adjutant.iDomination = 1;
			DataManager.SetAdjutant(adjutant.strID, adjutant);
			slotUids[slotIndex] = adjutantUid;
		}
	}
	/// <summary>
	/// Validates appointing adjutantUid into slotUids[slotIndex] of a five-slot post set, from 0
	/// for governor to 4 for aide. Each refusal shows a confirm box captioned by slot and returns
	/// false. A missing adjutant or data row, or a negative slotIndex, returns false without a
	/// dialog.
	/// </summary>
	public static bool OnDominionMainAdjutantAppoint(int slotIndex, string[] slotUids, string adjutantUid)
	{
		if (slotIndex < 0)
		{
			return false;
		}
		// slotUids must have at least five entries, because the loop below reads each of them.
		int slotCount = 5;
		stAdjutant adjutant;
		if (!DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			return false;
		}
		stAdjutantData adjutantData;
		if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
		{
			return false;
		}
		stAdjutant slotAdjutant;
		stAdjutantData slotData;
		bool duplicated = false;
		for (int i = 0; i < slotCount; i++)
		{
			if (DataManager.GetAdjutant(slotUids[i], out slotAdjutant))
			{
				if (DataManager.GetAdjutantData(slotAdjutant.strDefaultKey, out slotData))
				{
					// Another adjutant with the same data name in any slot other than the target
					// is a clash. The target's occupant is leaving, so it does not count.
					if (slotUids[i] != adjutantUid && slotData.name == adjutantData.name)
					{
						if (i != slotIndex)
						{
							duplicated = true;
							break;
						}
					}
					else if (i == 0 && slotUids[i] == adjutantUid && (string.IsNullOrEmpty(slotUids[slotIndex]) || slotUids[slotIndex] == "null"))
					{
						// Reached when the adjutant is already this set's governor and the target
						// slot is empty; the move is refused with the same-name text.
						string caption = DataManager.TEXT("Appoint Adjutant");
						if (slotIndex == 0)
						{
							caption = DataManager.TEXT("Appoint Governor");
						}
						else if (slotIndex == 1)
						{
							caption = DataManager.TEXT("Appoint Officer");
						}
						else if (slotIndex == 2)
						{
							caption = DataManager.TEXT("Appoint Politician");
						}
						else if (slotIndex == 3)
						{
							caption = DataManager.TEXT("Appoint Schemer");
						}
						else if (slotIndex == 4)
						{
							caption = DataManager.TEXT("Appoint Aide");
						}
						string message = DataManager.TEXT("Already exist same adjutant name.");
						NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						return false;
					}
				}
			}
		}
		// An adjutant appointed elsewhere swaps with the target's occupant, which then takes its
		// old post, so that occupant's name is checked against the old post set.
		if (!duplicated && (int)adjutant.iDomination > 0)
		{
			if (!string.IsNullOrEmpty(slotUids[slotIndex]))
			{
				stAdjutantData currentData = default(stAdjutantData);
				bool hasCurrentData = false;
				if (DataManager.GetAdjutant(slotUids[slotIndex], out slotAdjutant) && DataManager.GetAdjutantData(slotAdjutant.strDefaultKey, out currentData))
				{
					hasCurrentData = true;
				}
				stDominion dominion = null;
				stDominionLand dominionLand = default(stDominionLand);
				int appointIndex = NGUIGameUtils.GetDominionCapitalOrLand(adjutantUid, out dominion, out dominionLand);
				stDominion currentDominion = null;
				stDominionLand currentDominionLand = default(stDominionLand);
				// Both locations are resolved to nLandIndex, so a move within one land can be
				// recognised.
				int currentIndex = NGUIGameUtils.GetDominionCapitalOrLand(slotUids[slotIndex], out currentDominion, out currentDominionLand);
				DataManager.DebugLog("currentDominionIndex : " + currentIndex);
				int landId = 0;
				if (dominion != null)
				{
					landId = dominion.nLandIndex;
				}
				else
				{
					landId = dominionLand.nLandIndex;
				}
				int currentLandId = 0;
				if (currentDominion != null)
				{
					currentLandId = currentDominion.nLandIndex;
				}
				else
				{
					currentLandId = currentDominionLand.nLandIndex;
				}
				// Within the same land the two adjutants only trade places, so the names present
				// there do not change.
				if (landId != currentLandId && appointIndex >= 0 && hasCurrentData)
				{
					string[] appointedUids = null;
					if (dominion != null)
					{
						appointedUids = dominion.strAdjutantUID;
					}
					else
					{
						appointedUids = dominionLand.strAdjutantUID;
					}
					if (appointedUids != null)
					{
						for (int j = 0; j < appointedUids.Length; j++)
						{
							stAdjutant appointedAdjutant;
							if (DataManager.GetAdjutant(appointedUids[j], out appointedAdjutant))
							{
								stAdjutantData appointedData;
								if (DataManager.GetAdjutantData(appointedAdjutant.strDefaultKey, out appointedData) && appointedData.name == currentData.name)
								{
									// Skips the old post slot, which holds the adjutant moving
									// out.
									if (appointIndex == j)
									{
										continue;
									}
									stDominionLandData landData;
									stDominionLandData currentLandData;
									if (DataManager.GetDominionLandData(landId, out landData) && DataManager.GetDominionLandData(currentLandId, out currentLandData))
									{
										string caption = DataManager.TEXT("Appoint Adjutant");
										if (slotIndex == 0)
										{
											caption = DataManager.TEXT("Appoint Governor");
										}
										else if (slotIndex == 1)
										{
											caption = DataManager.TEXT("Appoint Officer");
										}
										else if (slotIndex == 2)
										{
											caption = DataManager.TEXT("Appoint Politician");
										}
										else if (slotIndex == 3)
										{
											caption = DataManager.TEXT("Appoint Schemer");
										}
										else if (slotIndex == 4)
										{
											caption = DataManager.TEXT("Appoint Aide");
										}
										string message = DataManager.TEXT("Already exist same adjutant name.");
										message += "\n\n";
										message += string.Format(DataManager.TEXT("Dominion {0}'s {1} {2}"), DataManager.TEXT(currentLandData.landName), NGUIGameUtils.GetDominionOfficerName(slotIndex), DataManager.TEXT(currentData.name));
										message += "\n";
										message += string.Format(DataManager.TEXT("Dominion {0}'s {1} {2}"), DataManager.TEXT(landData.landName), NGUIGameUtils.GetDominionOfficerName(j), DataManager.TEXT(appointedData.name));
										NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
										return false;
									}
									// Without land data the clash falls back to the generic dialog
									// below.
									duplicated = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		if (duplicated)
		{
			string caption = DataManager.TEXT("Appoint Adjutant");
			if (slotIndex == 0)
			{
				caption = DataManager.TEXT("Appoint Governor");
			}
			else if (slotIndex == 1)
			{
				caption = DataManager.TEXT("Appoint Officer");
			}
			else if (slotIndex == 2)
			{
				caption = DataManager.TEXT("Appoint Politician");
			}
			else if (slotIndex == 3)
			{
				caption = DataManager.TEXT("Appoint Schemer");
			}
			else if (slotIndex == 4)
			{
				caption = DataManager.TEXT("Appoint Aide");
			}
			string message = DataManager.TEXT("Already exist same adjutant name.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return false;
		}
		// An adjutant equipped on a character hands that character the target's occupant instead,
		// so name and cost are tested for that character.
		if (!duplicated)
		{
			stCharacter equippedCharacter = null;
			int equippedSlot = -1;
			if (DataManager.GetCharacterByEquipedAdjutant(adjutantUid, out equippedCharacter, out equippedSlot) && DataManager.GetAdjutant(slotUids[slotIndex], out slotAdjutant))
			{
				if (DataManager.GetAdjutantData(slotAdjutant.strDefaultKey, out slotData))
				{
					// The occupant's data name may not equal the receiving character's strKey.
					if (slotData.name == equippedCharacter.strKey)
					{
						string caption = DataManager.TEXT("Appoint Adjutant");
						string message = DataManager.TEXT("You can not use same character name.");
						message += "\n\n";
						message += string.Format("[{0}]", DataManager.TEXT(slotData.name));
						message += "\n";
						message += string.Format(DataManager.TEXT("{0}'s adjutant {1}"), DataManager.TEXT(equippedCharacter.strKey), DataManager.TEXT(adjutantData.name));
						NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						return false;
					}
					// Any of the character's adjutants sharing the occupant's data name refuses
					// the move.
					for (int k = 0; k < equippedCharacter.Adjutant.Length; k++)
					{
						stAdjutant equippedAdjutant;
						if (DataManager.GetAdjutant(equippedCharacter.Adjutant[k], out equippedAdjutant))
						{
							stAdjutantData equippedData;
							if (DataManager.GetAdjutantData(equippedAdjutant.strDefaultKey, out equippedData))
							{
								if (equippedData.name == slotData.name)
								{
									string caption = DataManager.TEXT("Appoint Adjutant");
									string message = DataManager.TEXT("Already exist same adjutant name.");
									NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
									return false;
								}
							}
						}
					}
				}
				// The cost after the swap is the other slot's cost plus the occupant's. For
				// example, a maximum of 10, another slot at 4 and an occupant at 7 give 11, which
				// is refused.
				int otherSlot = (equippedSlot != 0) ? 0 : 1;
				int cost = equippedCharacter.GetAdjutantCost(otherSlot);
				cost += DataManager.GetAdjutantCost(slotUids[slotIndex]);
				if (cost > equippedCharacter.GetMaxAdjutantCost())
				{
					string costCaption = DataManager.TEXT("Appoint Adjutant");
					string costMessage = DataManager.TEXT("Adjutant cost is over.");
					NGUIMessageBox.CreateMessageBox(costCaption, costMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					return false;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Picks the best candidate for post slotIndex from items, which must hold
	/// NGUISelectAdjutantItemData. Each candidate that passes the filters is compared with the
	/// current best by a slot-specific score. The winner sets recommended and bestItem; when none
	/// passes, false comes back with a default adjutant. The ref parameters are only read.
	/// </summary>
	public static bool FindRecommndedAdjutant(int slotIndex, string[] appointedUids, out stAdjutant recommended, ref System.Collections.Generic.List<stAdjutant> excludedAdjutants, out NGUISelectAdjutantItemData bestItem, ref System.Collections.Generic.List<object> items)
	{
		bestItem = null;
		foreach (NGUISelectAdjutantItemData item in items)
		{
			// Candidates must be in state 0, bound, unappointed, unequipped and not excluded. They
			// also must not share a uid, strDefaultKey or blv with any excluded or appointed adjutant.
			int state = DataManager.CheckAdjutantState(item.Adjutant.strID, false);
			if (state != 0)
			{
				continue;
			}
			if (!item.Adjutant.isBind && !item.Adjutant.isBind2)
			{
				continue;
			}
			if ((int)item.Adjutant.iDomination > 0)
			{
				continue;
			}
			if (DataManager.IsEquipedAdjutant(item.Adjutant.strID))
			{
				continue;
			}
			bool excluded = false;
			if (excludedAdjutants != null)
			{
				// A matching uid, strDefaultKey or data name against any excluded adjutant drops
				// the candidate, as does a missing data row on either side.
				foreach (stAdjutant excludedAdjutant in excludedAdjutants)
				{
					if (excludedAdjutant.strID == item.Adjutant.strID)
					{
						excluded = true;
						break;
					}
					if (excludedAdjutant.strDefaultKey == item.Adjutant.strDefaultKey)
					{
						excluded = true;
						break;
					}
					stAdjutantData excludedData;
					if (!DataManager.GetAdjutantData(excludedAdjutant.strDefaultKey, out excludedData))
					{
						excluded = true;
						break;
					}
					stAdjutantData itemData;
					if (!DataManager.GetAdjutantData(item.Adjutant.strDefaultKey, out itemData))
					{
						excluded = true;
						break;
					}
					if (excludedData.name == itemData.name)
					{
						excluded = true;
						break;
					}
				}
			}
			if (excluded)
			{
				continue;
			}
			// The same tests run against the post set's current officers, skipping empty entries.
			for (int i = 0; i < appointedUids.Length; i++)
			{
				if (!string.IsNullOrEmpty(appointedUids[i]))
				{
					if (appointedUids[i] == item.Adjutant.strID)
					{
						excluded = true;
						break;
					}
					stAdjutant appointedAdjutant;
					if (DataManager.GetAdjutant(appointedUids[i], out appointedAdjutant))
					{
						if (appointedAdjutant.strDefaultKey == item.Adjutant.strDefaultKey)
						{
							excluded = true;
							break;
						}
						stAdjutantData appointedData;
						DataManager.GetAdjutantData(appointedAdjutant.strDefaultKey, out appointedData);
						stAdjutantData candidateData;
						DataManager.GetAdjutantData(item.Adjutant.strDefaultKey, out candidateData);
						if (appointedData.name == candidateData.name)
						{
							excluded = true;
							break;
						}
					}
				}
			}
			if (excluded)
			{
				continue;
			}
			// The first candidate to pass becomes the best without scoring.
			if (bestItem == null)
			{
				bestItem = item;
			}
			else
			{
				stAdjutantData bestData;
				if (!DataManager.GetAdjutantData(bestItem.Adjutant.strDefaultKey, out bestData))
				{
					// A best item or candidate without a data row leaves the current best
					// unchanged.
					continue;
				}
				stAdjutantData itemData;
				if (!DataManager.GetAdjutantData(item.Adjutant.strDefaultKey, out itemData))
				{
					continue;
				}
				int bestScore = 0;
				int itemScore = 0;
				// Each stat is iTotal plus the data's final value at the adjutant's
				// iTranscendence. Slot 0 sums LDS, STR, INT and POL, while slots 1 to 4 use STR,
				// POL, INT and LDS alone. For example, on slot 2 a POL of 30 + 12 = 42 beats 35 +
				// 5 = 40.
				if (slotIndex == 0)
				{
					int bestLevel = (int)bestItem.Adjutant.iTranscendence;
					int itemLevel = (int)item.Adjutant.iTranscendence;
					bestScore += (int)bestItem.Adjutant.iTotalLDS + (int)bestData.GetFinalLDS(bestLevel);
					bestScore += (int)bestItem.Adjutant.iTotalFOR + (int)bestData.GetFinalSTR(bestLevel);
					bestScore += (int)bestItem.Adjutant.iTotalINT + (int)bestData.GetFinalINT(bestLevel);
					bestScore += (int)bestItem.Adjutant.iTotalPOL + (int)bestData.GetFinalPOL(bestLevel);
					itemScore += (int)item.Adjutant.iTotalLDS + (int)itemData.GetFinalLDS(itemLevel);
					itemScore += (int)item.Adjutant.iTotalFOR + (int)itemData.GetFinalSTR(itemLevel);
					itemScore += (int)item.Adjutant.iTotalINT + (int)itemData.GetFinalINT(itemLevel);
					itemScore += (int)item.Adjutant.iTotalPOL + (int)itemData.GetFinalPOL(itemLevel);
				}
				else if (slotIndex == 1)
				{
					int bestLevel = (int)bestItem.Adjutant.iTranscendence;
					int itemLevel = (int)item.Adjutant.iTranscendence;
					bestScore += (int)bestItem.Adjutant.iTotalFOR + (int)bestData.GetFinalSTR(bestLevel);
					itemScore += (int)item.Adjutant.iTotalFOR + (int)itemData.GetFinalSTR(itemLevel);
				}
				else if (slotIndex == 2)
				{
					int bestLevel = (int)bestItem.Adjutant.iTranscendence;
					int itemLevel = (int)item.Adjutant.iTranscendence;
					bestScore += (int)bestItem.Adjutant.iTotalPOL + (int)bestData.GetFinalPOL(bestLevel);
					itemScore += (int)item.Adjutant.iTotalPOL + (int)itemData.GetFinalPOL(itemLevel);
				}
				else if (slotIndex == 3)
				{
					int bestLevel = (int)bestItem.Adjutant.iTranscendence;
					int itemLevel = (int)item.Adjutant.iTranscendence;
					bestScore += (int)bestItem.Adjutant.iTotalINT + (int)bestData.GetFinalINT(bestLevel);
					itemScore += (int)item.Adjutant.iTotalINT + (int)itemData.GetFinalINT(itemLevel);
				}
				else if (slotIndex == 4)
				{
					int bestLevel = (int)bestItem.Adjutant.iTranscendence;
					int itemLevel = (int)item.Adjutant.iTranscendence;
					bestScore += (int)bestItem.Adjutant.iTotalLDS + (int)bestData.GetFinalLDS(bestLevel);
					itemScore += (int)item.Adjutant.iTotalLDS + (int)itemData.GetFinalLDS(itemLevel);
				}
				// Ties go to the higher nBaseStat, and a full tie keeps the earlier item. A
				// slotIndex outside 0 to 4 scores both at 0, so only nBaseStat decides.
				if (itemScore > bestScore)
				{
					bestItem = item;
				}
				else if (itemScore == bestScore && itemData.nBaseStat > bestData.nBaseStat)
				{
					bestItem = item;
				}
			}
		}
		if (bestItem == null)
		{
			recommended = default(stAdjutant);
			return false;
		}
		recommended = bestItem.Adjutant;
		return true;
	}
	/// <summary>
	/// Localized title for officer slots 0 to 4; any other index returns an empty string without
	/// calling TEXT.
	/// </summary>
	public static string GetDominionOfficerName(int slotIndex)
	{
		string officerName = string.Empty;
		if (slotIndex == 0)
		{
			officerName = "Governor";
		}
		else if (slotIndex == 1)
		{
			officerName = "Officer";
		}
		else if (slotIndex == 2)
		{
			officerName = "Politician";
		}
		else if (slotIndex == 3)
		{
			officerName = "Schemer";
		}
		else if (slotIndex == 4)
		{
			officerName = "Aide";
		}
		if (!string.IsNullOrEmpty(officerName))
		{
			return DataManager.TEXT(officerName);
		}
		return officerName;
	}
	/// <summary>
	/// Starts the land-position check chain as an iterator stepped by hand, not by a Unity
	/// coroutine runner. The first MoveNext runs checks until one shows a dialog or refuses. The
	/// dialog then resumes the chain through NextCheck or ends it through EndCheck.
	/// </summary>
	public static void CheckChangeAdjutantLandPosition(stAdjutant fromAdjutant, stAdjutant toAdjutant, bool swap, int position, EventDelegate onComplete, EventDelegate onCancel = null)
	{
		NGUIGameUtils.sm_cr = NGUIGameUtils.GetCheckChangeAdjutantLandPosition(fromAdjutant, toAdjutant, swap, position, onComplete, onCancel);
		NGUIGameUtils.sm_cr.MoveNext();
	}
	/// <summary>
	/// Advances the stored chain to its next check, then runs onNext; with no chain stored, only
	/// onNext runs.
	/// </summary>
	private static void NextCheck(EventDelegate onNext = null)
	{
		if (NGUIGameUtils.sm_cr != null)
		{
			NGUIGameUtils.sm_cr.MoveNext();
		}
		if (onNext != null)
		{
			onNext.Execute();
		}
	}
	/// <summary>
	/// Clears the stored chain before running onEnd, so later NextCheck calls do nothing.
	/// </summary>
	private static void EndCheck(EventDelegate onEnd = null)
	{
		NGUIGameUtils.sm_cr = null;
		if (onEnd != null)
		{
			onEnd.Execute();
		}
	}
	/// <summary>
	/// Runs up to four checks in order: fromAdjutant leaving position, toAdjutant leaving its
	/// current position type, toAdjutant entering position and, when swap is set, fromAdjutant
	/// entering the type toAdjutant left. A check that returns true has shown a dialog or
	/// cancelled, so the iterator pauses there. Once every check passes, onComplete runs and the
	/// chain is cleared.
	/// </summary>
	private static System.Collections.IEnumerator GetCheckChangeAdjutantLandPosition(stAdjutant fromAdjutant, stAdjutant toAdjutant, bool swap, int position, EventDelegate onComplete, EventDelegate onCancel)
	{
		// Stays 0 when toAdjutant is empty or unappointed, which also skips the swap check.
		int positionType = 0;
		if (!string.IsNullOrEmpty(fromAdjutant.strID))
		{
			// Action 1 routes to the capital-governor check and action 0 to the occupied-land
			// check.
			if (NGUIGameUtils.CheckChangeAdjutantLandPosition(fromAdjutant.strID, position, 1, new EventDelegate(() => NGUIGameUtils.NextCheck(null)), new EventDelegate(() => NGUIGameUtils.EndCheck(onCancel))))
			{
				yield return true;
			}
		}
		if (!string.IsNullOrEmpty(toAdjutant.strID))
		{
			// toAdjutant's type is read before any change, so it names the position toAdjutant
			// would leave.
			positionType = NGUIGameUtils.GetAdjutantLandPositionType(toAdjutant);
			if (positionType != 0)
			{
				if (NGUIGameUtils.CheckChangeAdjutantLandPosition(toAdjutant.strID, positionType, 1, new EventDelegate(() => NGUIGameUtils.NextCheck(null)), new EventDelegate(() => NGUIGameUtils.EndCheck(onCancel))))
				{
					yield return true;
				}
			}
			if (NGUIGameUtils.CheckChangeAdjutantLandPosition(toAdjutant.strID, position, 0, new EventDelegate(() => NGUIGameUtils.NextCheck(null)), new EventDelegate(() => NGUIGameUtils.EndCheck(onCancel))))
			{
				yield return true;
			}
		}
		if (swap && !string.IsNullOrEmpty(fromAdjutant.strID) && positionType != 0)
		{
			if (NGUIGameUtils.CheckChangeAdjutantLandPosition(fromAdjutant.strID, positionType, 0, new EventDelegate(() => NGUIGameUtils.NextCheck(null)), new EventDelegate(() => NGUIGameUtils.EndCheck(onCancel))))
			{
				yield return true;
			}
		}
		if (onComplete != null)
		{
			onComplete.Execute();
		}
		NGUIGameUtils.EndCheck(null);
	}
	private static bool CheckChangeAdjutantLandPosition(string adjutantUid, int positionType, int action, EventDelegate onNext, EventDelegate onCancel)
	{
		// Type 5 is an occupied land (nOccupied == 1). Type 1 is capital slot 0. These match the values
		// returned by GetAdjutantLandPositionType.
		if (positionType == 5 && action == 0)
		{
			return NGUIGameUtils.CheckWhenAppointOccupiedLandCaptain(adjutantUid, onNext, onCancel);
		}
		if (positionType == 1 && action == 1)
		{
			return NGUIGameUtils.CheckWhenFireCapitalCaptain(adjutantUid, onNext, onCancel);
		}
		// Every other pair of type and action has no check and passes at once.
		return false;
	}
	/// <summary>
	/// A refusal runs onCancel and returns true so the chain pauses there. onNext is not used,
	/// because passing needs no dialog.
	/// </summary>
	private static bool CheckWhenAppointOccupiedLandCaptain(string adjutantUid, EventDelegate onNext, EventDelegate onCancel)
	{
		if (!NGUIGameUtils.AppointableOccupiedDominionAdjutant(adjutantUid))
		{
			if (onCancel != null)
			{
				onCancel.Execute();
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Shows a Yes/No notice when the adjutant carries either effect; EF_DOMINION_SCHOOL is tested
	/// first and wins when both are set. Returns true whenever a box was shown, and false for an
	/// unknown adjutant or neither effect.
	/// </summary>
	private static bool CheckWhenFireCapitalCaptain(string adjutantUid, EventDelegate onNext, EventDelegate onCancel)
	{
		stAdjutant adjutant;
		if (DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			if (adjutant.GetEffect("EF_DOMINION_SCHOOL") != 0f)
			{
				string caption = DataManager.TEXT("Notice_title");
				string message = DataManager.TEXT("AdjutantSchool_EFSkill");
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				// Yes first cancels reinforce slot 2 on the server and only then continues the
				// chain. onCancel takes the second and fourth event slots.
				messageBox.registerEvent(new EventDelegate(delegate
				{
					NGUIGameUtils.RemoveAdjutantReinforceSlot_EF_DOMINION_SCHOOL(onNext);
				}), onCancel, null, onCancel);
				return true;
			}
			if (adjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0f)
			{
				string caption2 = DataManager.TEXT("Notice_title");
				// The effect value is formatted into the localized text.
				string message2 = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), adjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
				NGUIMessageBox messageBox2 = NGUIMessageBox.CreateMessageBox(caption2, message2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				messageBox2.registerEvent(onNext, onCancel, null, onCancel);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Maps where the adjutant sits to a position type for the land-position chain; the capital is
	/// searched before the lands.
	/// </summary>
	private static int GetAdjutantLandPositionType(stAdjutant adjutant)
	{
		// An adjutant with iDomination == 0 is not appointed anywhere, so it has no land position.
		if ((int)adjutant.iDomination == 0)
		{
			return 0;
		}
		string adjutantUid = adjutant.strID;
		// Capital slot 0 maps to 1 and other capital slots map to 2. Lands with nOccupied == 2 map to 3
		// for slot 0 and 4 for other slots. Any slot of a land with nOccupied == 1 maps to 5. No match
		// gives 0.
		if (DataManager.g_UserData.sDominion.strAdjutantUID != null)
		{
			for (int i = 0; i < DataManager.g_UserData.sDominion.strAdjutantUID.Length; i++)
			{
				// Null and empty entries are skipped before the uid comparison.
				if (DataManager.g_UserData.sDominion.strAdjutantUID[i] != null && DataManager.g_UserData.sDominion.strAdjutantUID[i].Length > 0 && adjutantUid.Equals(DataManager.g_UserData.sDominion.strAdjutantUID[i]))
				{
					int positionType;
					if (i == 0)
					{
						positionType = 1;
					}
					else
					{
						positionType = 2;
					}
					return positionType;
				}
			}
		}
		if (DataManager.g_UserData.dominionLandList != null)
		{
			foreach (stDominionLand land in DataManager.g_UserData.dominionLandList)
			{
				if (land.strAdjutantUID != null)
				{
					for (int j = 0; j < land.strAdjutantUID.Length; j++)
					{
						// A land listing the uid whose nOccupied is neither 1 nor 2 does not end
						// the search.
						if (land.strAdjutantUID[j] != null && land.strAdjutantUID.Length > 0 && adjutantUid.Equals(land.strAdjutantUID[j]))
						{
							if (land.nOccupied == 2)
							{
								int positionType;
								if (j == 0)
								{
									positionType = 3;
								}
								else
								{
									positionType = 4;
								}
								return positionType;
							}
							if (land.nOccupied == 1)
							{
								return 5;
							}
						}
					}
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Clears reinforce slot 2 of the adjutant school before continuing with onFinished. An empty
	/// slot continues at once. Otherwise a wait screen covers the server request.
	/// </summary>
	private static void RemoveAdjutantReinforceSlot_EF_DOMINION_SCHOOL(EventDelegate onFinished)
	{
		if (string.IsNullOrEmpty(DataManager.g_UserData.sDominion.AdjutantSchool[2].uid))
		{
			if (onFinished != null)
			{
				onFinished.Execute();
			}
			return;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantCancelReinforce(2, new DataManager.HttpCallback(delegate (WWWProxy response)
		{
			NGUIWaitScreen.End();
			// A non-null response.error is treated as a connection failure. Only the SUCCESS branch below
			// runs onFinished, so after a failure or an error code the chain does not continue.
			if (response.error != null)
			{
				DataManager.DebugLog("<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>");
			}
			else if (response.isDone)
			{
				DataManager.DebugLog("AdjutantCancelReinforceCallback : " + response.text);
				SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(response.text);
				int resultValue = int.Parse(root["result"]);
				DataManager.DebugLog("nValue : " + resultValue);
				E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultValue;
				if (errorType == E_ERROR_TYPE.SUCCESS)
				{
					SimpleJSON.JSONNode data = root["data"];
					if (data != null)
					{
						// The response names the adjutant that was in the slot; its iState is
						// reset to 0.
						string adjutantUid = data["_id"];
						stAdjutant adjutant;
						if (DataManager.GetAdjutant(adjutantUid, out adjutant))
						{
							adjutant.iState = 0;
							DataManager.SetAdjutant(adjutant.strID, adjutant);
						}
					}
					// The local slot is reset to its default only after the server returns
					// SUCCESS.
					DataManager.g_UserData.sDominion.AdjutantSchool[2] = default(stAdjutantSchool);
					if (onFinished != null)
					{
						onFinished.Execute();
					}
				}
				else
				{
					// Result codes other than SUCCESS go to the shared network-error box.
					NGUIMessageBox.CreateMessageBoxForNetworkError(errorType, null, null, null);
				}
			}
		}));
	}
	/// <summary>
	/// Decides whether an adjutant may become captain of an occupied land. An empty uid fails and
	/// an unknown uid passes. An adjutant without EF_ADJUTANT_NOT_CAPTURE passes, while one with it
	/// passes only while under the land count limit.
	/// </summary>
	public static bool AppointableOccupiedDominionAdjutant(string adjutantUid)
	{
		if (adjutantUid.Length <= 0)
		{
			return false;
		}
		stAdjutant adjutant;
		if (DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			if (adjutant.GetEffect("EF_ADJUTANT_NOT_CAPTURE") == 0f)
			{
				return true;
			}
			int count = 0;
			foreach (stDominionLand land in DataManager.g_UserData.dominionLandList)
			{
				stAdjutant captain;
				// This counts the lands with nOccupied == 1 whose slot-0 captain carries the effect.
				// Reaching NOT_CAPTURE_MAX refuses the appointment and shows the limit in the
				// dialog.
				if (land.strAdjutantUID != null && land.strAdjutantUID[0] != null && land.strAdjutantUID[0].Length > 0 && land.nOccupied == 1 && DataManager.GetAdjutant(land.strAdjutantUID[0], out captain) && captain.GetEffect("EF_ADJUTANT_NOT_CAPTURE") != 0f)
				{
					count++;
				}
			}
			// For example, with NOT_CAPTURE_MAX at 2 and two such lands already held, the count
			// reaches 2 and the appointment is refused. A land this adjutant already heads is part
			// of the count.
			if (count >= DataManager.GetETC("Dominion", "NOT_CAPTURE_MAX"))
			{
				string caption = DataManager.TEXT("Notice_title");
				string message = string.Format(DataManager.TEXT("AdjutantNotCapture_EFSkill"), DataManager.GetETC("Dominion", "NOT_CAPTURE_MAX"));
				NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Effect value of the adjutant with this uid, or 0 when no adjutant matches.
	/// </summary>
	private static float GetEffectFromAdjutantUID(string adjutantUid, string effectName)
	{
		stAdjutant adjutant;
		if (DataManager.GetAdjutant(adjutantUid, out adjutant))
		{
			return adjutant.GetEffect(effectName);
		}
		return 0f;
	}
	/// <summary>
	/// True only when the uid is the slot-0 captain of a land with nOccupied == 1; an empty uid is
	/// false.
	/// </summary>
	public static bool IsOccupiedDominionAdjutant(string adjutantUid)
	{
		if (adjutantUid.Length <= 0)
		{
			return false;
		}
		foreach (stDominionLand land in DataManager.g_UserData.dominionLandList)
		{
			if (land.strAdjutantUID != null && land.strAdjutantUID[0] != null && land.strAdjutantUID[0].Length > 0 && land.nOccupied == 1 && adjutantUid.Equals(land.strAdjutantUID[0]))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True when any listed slang word appears as a substring. String.Contains compares ordinally,
	/// so case must match.
	/// </summary>
	public static bool IsSlangWord(string text)
	{
		foreach (string slangWord in DataManager.listSlangWord)
		{
			if (text.Contains(slangWord))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Replaces each listed slang word found in text with a mask of up to five asterisks, one per
	/// letter. For example, a three-letter word becomes three asterisks and a seven-letter word
	/// five. Words are applied in list order, so later words see text already masked by earlier
	/// ones.
	/// </summary>
	public static string FilteringSlangWord(string text)
	{
		foreach (string slangWord in DataManager.listSlangWord)
		{
			if (text.Contains(slangWord))
			{
				int length = slangWord.Length;
				if (length < 1)
				{
					length = 1;
				}
				if (length > NGUIGameUtils.slangWords.Length)
				{
					length = NGUIGameUtils.slangWords.Length;
				}
				text = text.Replace(slangWord, NGUIGameUtils.slangWords[length - 1]);
			}
		}
		return text;
	}

	/// <summary>
	/// Scales the vertical field of view by the ratio of a 16:9 reference to the camera's pixel
	/// aspect. For example, 60 degrees on a 4:3 camera becomes 60 × 1.778 / 1.333 = 80. Each call
	/// scales the current value, so a second call scales it again.
	/// </summary>
	public static void RecalcCameraFOV(UnityEngine.Camera camera)
	{
		if (camera == null)
		{
			return;
		}
		float baseAspect = 16f / 9f;
		float aspect = (float)camera.pixelWidth / (float)camera.pixelHeight;
		float fieldOfView = camera.fieldOfView;
		camera.fieldOfView = fieldOfView * baseAspect / aspect;
	}
	/// <summary>
	/// Grows the orthographic size on screens narrower than 16:9 and returns it; for example, 4:3
	/// gives a ratio of 0.75 and turns a size of 5 into 6.67. At 16:9 or wider the camera is
	/// untouched and 1 comes back, as it does for a null camera. It reads Screen rather than the
	/// camera's pixel size.
	/// </summary>
	public static float RecalcCameraSize(UnityEngine.Camera camera)
	{
		if (camera == null)
		{
			return 1f;
		}
		float baseAspect = 16f / 9f;
		float aspect = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
		float ratio = aspect / baseAspect;
		if (ratio < 1f)
		{
			camera.orthographicSize = camera.orthographicSize / ratio;
			return camera.orthographicSize;
		}
		return 1f;
	}
	/// <summary>
	/// Stores a result as "result,subResult" under the "dr" key, for example 3 and -1 as "3,-1". A
	/// negative result stores an empty string.
	/// </summary>
	public static void SaveDominionresult(int result, int subResult = -1)
	{
		string value = string.Empty;
		if (result > -1)
		{
			value = result.ToString() + "," + subResult.ToString();
		}
		UnityEngine.PlayerPrefs.SetString("dr", value);
	}
	public static void DeleteDominionResult()
	{
		UnityEngine.PlayerPrefs.SetString("dr", string.Empty);
	}
	/// <summary>
	/// One-shot read: the stored value is cleared right after it is read, so a second call returns
	/// an empty string.
	/// </summary>
	public static string LoadDominionResult()
	{
		string value = UnityEngine.PlayerPrefs.GetString("dr", string.Empty);
		NGUIGameUtils.DeleteDominionResult();
		return value;
	}
	/// <summary>
	/// Scales start size, speed and rotation and the transform's local scale by the same factor,
	/// then stops the system. A later call multiplies the already scaled values again.
	/// </summary>
	public static void ScaleParticle(UnityEngine.ParticleSystem particle, float scale)
	{
		particle.startSize *= scale;
		particle.startSpeed *= scale;
		particle.startRotation *= scale;
		particle.transform.localScale = particle.transform.localScale * scale;
		particle.Stop();
	}
	/// <summary>
	/// Component-wise comparison with Mathf.Approximately, so tiny floating-point differences still
	/// count as equal.
	/// </summary>
	public static bool IsEqualVector3(UnityEngine.Vector3 left, UnityEngine.Vector3 right)
	{
		return UnityEngine.Mathf.Approximately(left.x, right.x) && UnityEngine.Mathf.Approximately(left.y, right.y) && UnityEngine.Mathf.Approximately(left.z, right.z);
	}
	/// <summary>
	/// True when the shop entry's free timer has run out. Only TIME-priced entries with
	/// nPackageFlag 6 or 7 read a timer. For all others the span stays zero and the answer is
	/// false, as it is at the exact moment of expiry.
	/// </summary>
	public static bool IsBuyableFreeGotchaItem(stShopData shopData)
	{
		// A negative nTabIndex never counts as a free draw.
		if (shopData.nTabIndex < 0)
		{
			return false;
		}
		if (shopData.nObsanorKind != "COMMON")
		{
			// On these DataManager.nGoodKind values, an entry that is not COMMON must match the listed nObsanorKind
			// to qualify.
			if (DataManager.nGoodKind == 29 && shopData.nObsanorKind != "ANDROID")
			{
				return false;
			}
			if (DataManager.nGoodKind == 32 && shopData.nObsanorKind != "ONE_STORE")
			{
				return false;
			}
			if (DataManager.nGoodKind == 31 && shopData.nObsanorKind != "NSTORE")
			{
				return false;
			}
		}
		System.TimeSpan remainTime = default(System.TimeSpan);
		if (shopData.nPackageFlag == 6 && shopData.priceType.Equals("TIME"))
		{
			// nPrice tells which timer to read: nPrice == 48 uses ShopServiceTickets index 0 (type 6) or 1 (type 7), and
			// any other value uses 2 or 3.
			if (shopData.nPrice == 48.0)
			{
				remainTime = DataManager.g_UserData.ShopServiceTickets[0] - DataManager.dtNow;
			}
			else
			{
				remainTime = DataManager.g_UserData.ShopServiceTickets[2] - DataManager.dtNow;
			}
		}
		else if (shopData.nPackageFlag == 7 && shopData.priceType.Equals("TIME"))
		{
			if (shopData.nPrice == 48.0)
			{
				remainTime = DataManager.g_UserData.ShopServiceTickets[1] - DataManager.dtNow;
			}
			else
			{
				remainTime = DataManager.g_UserData.ShopServiceTickets[3] - DataManager.dtNow;
			}
		}
		// For example, a ticket time one minute in the past gives -60 seconds and returns true.
		if (remainTime.TotalSeconds < 0.0)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Hex SHA-256 of the input's ASCII bytes: 32 hash bytes give 64 lowercase hex characters.
	/// </summary>
	public static string SHA256Hash(string input)
	{
		System.Security.Cryptography.SHA256 sha = new System.Security.Cryptography.SHA256Managed();
		byte[] hash = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			byte b = hash[i];
			stringBuilder.AppendFormat("{0:x2}", b);
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// Base64 round trip through a chosen text encoding, with UTF-8 used when none is given.
	/// </summary>
	public class EncodingHeler
	{
		public EncodingHeler()
		{
		}
		public static string Base64Encoding(string text, System.Text.Encoding encoding = null)
		{
			if (encoding == null)
			{
				encoding = System.Text.Encoding.UTF8;
			}
			byte[] bytes = encoding.GetBytes(text);
			return System.Convert.ToBase64String(bytes);
		}
		/// <summary>
		/// Convert.FromBase64String throws FormatException on input that is not valid Base64. The
		/// encoding must match the one used to encode.
		/// </summary>
		public static string Base64Decoding(string text, System.Text.Encoding encoding = null)
		{
			if (encoding == null)
			{
				encoding = System.Text.Encoding.UTF8;
			}
			byte[] bytes = System.Convert.FromBase64String(text);
			return encoding.GetString(bytes);
		}
	}
	/// <summary>
	/// Composes and splits precomposed Hangul syllables with code = 44032 + (initial × 21 + medial)
	/// × 28 + final. There are 19 initials, 21 medials and 28 finals, whose first entry, a space,
	/// means no final.
	/// </summary>
	public class HangulUtil
	{
		private const string InitalCharacters = "ㄱㄲㄴㄷㄸㄹㅁㅂㅃㅅㅆㅇㅈㅉㅊㅋㅌㅍㅎ";
		private const string MiddleCharacters = "ㅏㅐㅑㅒㅓㅔㅕㅖㅗㅘㅙㅚㅛㅜㅝㅞㅟㅠㅡㅢㅣ";
		private const string LastCharacters = " ㄱㄲㄳㄴㄵㄶㄷㄹㄺㄻㄼㄽㄾㄿㅀㅁㅂㅄㅅㅆㅇㅈㅊㅋㅌㅍㅎ";
		private const int StartUnicode = 44032;
		private const int EndUnicode = 55199;
		public HangulUtil()
		{
		}
		/// <summary>
		/// Looks up the three jamo in the tables and applies the syllable formula; an empty final
		/// gives IndexOf 0, the no-final slot. For example, ㅎ (18), ㅏ (0) and ㄴ (4) give 44032 +
		/// 378 × 28 + 4 = 54620, the syllable 한.
		/// </summary>
		public static string Merge(string initial, string medial, string final = "")
		{
			int initialIndex = "ㄱㄲㄴㄷㄸㄹㅁㅂㅃㅅㅆㅇㅈㅉㅊㅋㅌㅍㅎ".IndexOf(initial);
			int medialIndex = "ㅏㅐㅑㅒㅓㅔㅕㅖㅗㅘㅙㅚㅛㅜㅝㅞㅟㅠㅡㅢㅣ".IndexOf(medial);
			int finalIndex = " ㄱㄲㄳㄴㄵㄶㄷㄹㄺㄻㄼㄽㄾㄿㅀㅁㅂㅄㅅㅆㅇㅈㅊㅋㅌㅍㅎ".IndexOf(final);
			int code = 44032 + (initialIndex * 21 + medialIndex) * 28 + finalIndex;
			char[] chars = new char[]
			{
				(char)code
			};
			string merged = new string(chars);
			return merged;
		}
		/// <summary>
		/// Splits the first character of syllable into its three jamo, or returns null outside
		/// 44032 to 55199. 588 is 21 × 28, the span of one initial. For example, 54620 − 44032 =
		/// 10588 gives initial 18 with remainder 4, then medial 0 and final 4: ㅎ, ㅏ, ㄴ.
		/// </summary>
		public static char[] Divide(string syllable)
		{
			int code = (int)syllable.ToCharArray()[0];
			if (code < 44032)
			{
				return null;
			}
			if (code > 55199)
			{
				return null;
			}
			code -= 44032;
			int initialIndex = code / 588;
			code %= 588;
			int medialIndex = code / 28;
			code %= 28;
			int finalIndex = code;
			char[] jamo = new char[3];
			jamo[0] = "ㄱㄲㄴㄷㄸㄹㅁㅂㅃㅅㅆㅇㅈㅉㅊㅋㅌㅍㅎ"[initialIndex];
			jamo[1] = "ㅏㅐㅑㅒㅓㅔㅕㅖㅗㅘㅙㅚㅛㅜㅝㅞㅟㅠㅡㅢㅣ"[medialIndex];
			jamo[2] = " ㄱㄲㄳㄴㄵㄶㄷㄹㄺㄻㄼㄽㄾㄿㅀㅁㅂㅄㅅㅆㅇㅈㅊㅋㅌㅍㅎ"[finalIndex];
			return jamo;
		}
		/// <summary>
		/// Appends the particle chosen by the last syllable: suffixWithoutFinal after a syllable
		/// with no final consonant, otherwise suffixWithFinal. suffixWithFinal is also used for
		/// non-Hangul endings. word must be non-empty.
		/// </summary>
		public static string AddSuffix(string word, string suffixWithFinal = "을", string suffixWithoutFinal = "를")
		{
			string result = string.Empty;
			string lastChar = word[word.Length - 1].ToString();
			char[] jamo = NGUIGameUtils.HangulUtil.Divide(lastChar);
			if (jamo == null)
			{
				return word + suffixWithFinal;
			}
			if (jamo[2] == ' ')
			{
				result = word + suffixWithoutFinal;
			}
			else
			{
				result = word + suffixWithFinal;
			}
			return result;
		}
		/// <summary>
		/// All | characters are removed from text before the replacement.
		/// </summary>
		public static string Replace(string text, string oldValue, string newValue)
		{
			text = text.Replace("|", string.Empty);
			string result = text.Replace(oldValue, newValue);
			return result;
		}
		/// <summary>
		/// Makes the same choice as AddSuffix but returns only the particle.
		/// </summary>
		public static string GetSuffix(string word, string suffixWithFinal = "을", string suffixWithoutFinal = "를")
		{
			string lastChar = word[word.Length - 1].ToString();
			char[] jamo = NGUIGameUtils.HangulUtil.Divide(lastChar);
			if (jamo == null)
			{
				return suffixWithFinal;
			}
			if (jamo[2] == ' ')
			{
				return suffixWithoutFinal;
			}
			return suffixWithFinal;
		}
	}
	/// <summary>
	/// Caches Unity yield instructions so coroutines reuse them instead of allocating new ones on
	/// each wait.
	/// </summary>
	public static class Yielders
	{
		/// <summary>
		/// Keyed by the exact float value, so durations that differ only slightly get separate
		/// entries; entries are only ever added.
		/// </summary>
		private static System.Collections.Generic.Dictionary<float, UnityEngine.WaitForSeconds> waitForSecondsCache = new System.Collections.Generic.Dictionary<float, UnityEngine.WaitForSeconds>(100);
		private static UnityEngine.WaitForEndOfFrame endOfFrame = new UnityEngine.WaitForEndOfFrame();
		private static UnityEngine.WaitForFixedUpdate fixedUpdate = new UnityEngine.WaitForFixedUpdate();
		public static UnityEngine.WaitForEndOfFrame EndOfFrame
		{
			get
			{
				return NGUIGameUtils.Yielders.endOfFrame;
			}
		}
		public static UnityEngine.WaitForFixedUpdate FixedUpdate
		{
			get
			{
				return NGUIGameUtils.Yielders.fixedUpdate;
			}
		}
		/// <summary>
		/// Returns the cached WaitForSeconds for this duration, creating and storing it on first
		/// use.
		/// </summary>
		public static UnityEngine.WaitForSeconds Get(float seconds)
		{
			if (!NGUIGameUtils.Yielders.waitForSecondsCache.ContainsKey(seconds))
			{
				NGUIGameUtils.Yielders.waitForSecondsCache.Add(seconds, new UnityEngine.WaitForSeconds(seconds));
			}
			return NGUIGameUtils.Yielders.waitForSecondsCache[seconds];
		}
	}
}
