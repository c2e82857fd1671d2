/*
 * Reads a cutscene description from JSON into plain structs that a caller builds the scene from.
 * LoadCutscene parses the text once and returns everything through out parameters: the map and
 * action-list names, a fog and ambient-light setting, and two lists of placed characters, one from
 * "players" and one from "npcs". Both lists are filled by the same field-by-field mapping into
 * stCutsceneObject, so a key added to one loop must be added to the other. Nothing is kept between
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;

public class TKCutscene : MonoBehaviour
{
	/// <summary>
	/// One character to place: its identity and asset names, transform, movement tuning, talk
	/// parameter and weapon transform, each copied straight from one JSON object.
	/// </summary>
	public struct stCutsceneObject
	{
		public int nConstantID;
		public string strMobName;
		public string strControllerName;
		public string strAvatarName;
		public bool bApplyRootmotion;
		public Vector3 v3Pos;
		public Quaternion qRot;
		public Vector3 v3Scale;
		
		public string strTalkParam;
		public bool bEquipWeapon;
		
		public float fWalkSpeedScale;
		public float fRunSpeedScale;
		public float fAcceleration;
		public float fDeceleration;
		public float fMinimumRunDistance;
		public float fTurnSpeed;
		public bool bTurnBeforeWalking;
		
		public Vector3 v3WeaponPos;
		public Quaternion qWeaponRot;
		public Vector3 v3WeaponScale;

		/// <summary>
		/// Another name for strControllerName; both read and write the same field.
		/// </summary>
		public string m_strAnimCtlFilename { get { return strControllerName; } set { strControllerName = value; } }
	}
	
	/// <summary>
	/// Fog and ambient values for the scene. The lower-case properties alias the prefixed fields,
	/// while fogColor and ambientLight are plain fields themselves.
	/// </summary>
	public struct stRenderSetting
	{
		public bool bFog;
		public int nFogMode;
		public Color fogColor;
		public float fFogDensity;
		public float fFogEndDistance;
		public float fFogStartDistance;
		
		public Color ambientLight;

		public bool m_fog { get { return bFog; } set { bFog = value; } }
		public int fogMode { get { return nFogMode; } set { nFogMode = value; } }
		public float fogDensity { get { return fFogDensity; } set { fFogDensity = value; } }
		public float fogEndDistance { get { return fFogEndDistance; } set { fFogEndDistance = value; } }
		public float fogStartDistance { get { return fFogStartDistance; } set { fFogStartDistance = value; } }
	}
	
	/// <summary>
	/// Each call creates fresh lists, so the caller owns them; list order follows array order in
	/// the JSON.
	/// </summary>
	public static void LoadCutscene( string strJson, out string strMapName, out string strActionListName, out stRenderSetting renderSetting, out List<stCutsceneObject> playerList, out List<stCutsceneObject> prlList )
	{
		JSONNode jsonRoot = JSON.Parse( strJson );
		
		strMapName = jsonRoot["mapName"].Value;
		strActionListName = jsonRoot["actionListName"].Value;
		
		// renderSetting is an out struct, so the compiler requires every one of its fields, down
		// to each color channel, to be assigned before return. A field added to stRenderSetting
		// needs a line here too.
		JSONNode jsonRender = jsonRoot["renderSetting"];
		renderSetting.bFog = jsonRender["fog"].AsBool;
		renderSetting.nFogMode = jsonRender["fogMode"].AsInt;
		renderSetting.fogColor.r = jsonRender["fogColorR"].AsFloat;
		renderSetting.fogColor.g = jsonRender["fogColorG"].AsFloat;
		renderSetting.fogColor.b = jsonRender["fogColorB"].AsFloat;
		renderSetting.fogColor.a = jsonRender["fogColorA"].AsFloat;
		renderSetting.fFogDensity = jsonRender["fogDensity"].AsFloat;
		renderSetting.fFogEndDistance = jsonRender["fogEndDistance"].AsFloat;
		renderSetting.fFogStartDistance = jsonRender["fogStartDistance"].AsFloat;
		renderSetting.ambientLight.r = jsonRender["ambientLightR"].AsFloat;
		renderSetting.ambientLight.g = jsonRender["ambientLightG"].AsFloat;
		renderSetting.ambientLight.b = jsonRender["ambientLightB"].AsFloat;
		renderSetting.ambientLight.a = jsonRender["ambientLightA"].AsFloat;
		
		// Created before the array is read, so playerList is empty rather than null when "players"
		// is missing or is not an array.
		playerList = new List<stCutsceneObject>();
		JSONArray arrPlayers = jsonRoot["players"].AsArray;
		if( arrPlayers != null )
		{
			for( int i = 0; i < arrPlayers.Count; ++i )
			{
				JSONNode jsonPlayer = arrPlayers[i];
				
				// A new struct starts with every field at its default, so any field this loop does
				// not read stays zero, false or null.
				stCutsceneObject stObj = new stCutsceneObject();
				stObj.nConstantID = jsonPlayer["constantID"].AsInt;
				stObj.strMobName = (string)jsonPlayer["mobName"];
				// Read from the key "contollerName", spelled that way in both loops, so the data
				// must use exactly that key.
				stObj.strControllerName = (string)jsonPlayer["contollerName"];
				stObj.strAvatarName = (string)jsonPlayer["avatarName"];
				stObj.bApplyRootmotion = jsonPlayer["applyRootmotion"].AsBool;
				stObj.bEquipWeapon = jsonPlayer["isEquipWeapon"].AsBool;
				stObj.v3Pos.x = jsonPlayer["posx"].AsFloat;
				stObj.v3Pos.y = jsonPlayer["posy"].AsFloat;
				stObj.v3Pos.z = jsonPlayer["posz"].AsFloat;
				// The four rotation components are used as stored, without normalizing.
				stObj.qRot.x = jsonPlayer["rotx"].AsFloat;
				stObj.qRot.y = jsonPlayer["roty"].AsFloat;
				stObj.qRot.z = jsonPlayer["rotz"].AsFloat;
				stObj.qRot.w = jsonPlayer["rotw"].AsFloat;
				stObj.v3Scale.x = jsonPlayer["scalex"].AsFloat;
				stObj.v3Scale.y = jsonPlayer["scaley"].AsFloat;
				stObj.v3Scale.z = jsonPlayer["scalez"].AsFloat;
				
				// Movement tuning is copied as read, with no range check, so zero or negative
				// values reach the caller unchanged.
				stObj.fWalkSpeedScale = jsonPlayer["movementWalkSpeedScale"].AsFloat;
				stObj.fRunSpeedScale = jsonPlayer["movementRunSpeedScale"].AsFloat;
				stObj.fAcceleration = jsonPlayer["movementAcceleration"].AsFloat;
				stObj.fDeceleration = jsonPlayer["movementDeceleration"].AsFloat;
				stObj.fMinimumRunDistance = jsonPlayer["movementMinimumRunDistance"].AsFloat;
				stObj.fTurnSpeed = jsonPlayer["movementTurnSpeed"].AsFloat;
				stObj.bTurnBeforeWalking = jsonPlayer["movementTurnBeforeWalking"].AsBool;
				
				stObj.strTalkParam = (string)jsonPlayer["talkParam"];
				
				// Weapon offsets are read even when isEquipWeapon is false.
				stObj.v3WeaponPos.x = jsonPlayer["weapon_posx"].AsFloat;
				stObj.v3WeaponPos.y = jsonPlayer["weapon_posy"].AsFloat;
				stObj.v3WeaponPos.z = jsonPlayer["weapon_posz"].AsFloat;
				stObj.qWeaponRot.x = jsonPlayer["weapon_rotx"].AsFloat;
				stObj.qWeaponRot.y = jsonPlayer["weapon_roty"].AsFloat;
				stObj.qWeaponRot.z = jsonPlayer["weapon_rotz"].AsFloat;
				stObj.qWeaponRot.w = jsonPlayer["weapon_rotw"].AsFloat;
				stObj.v3WeaponScale.x = jsonPlayer["weapon_scalex"].AsFloat;
				stObj.v3WeaponScale.y = jsonPlayer["weapon_scaley"].AsFloat;
				stObj.v3WeaponScale.z = jsonPlayer["weapon_scalez"].AsFloat;
				
				
				playerList.Add( stObj );
			}
		}
		
		// NPC entries fill prlList using the same key-for-key mapping as players.
		prlList = new List<stCutsceneObject>();
		JSONArray arrNpcs = jsonRoot["npcs"].AsArray;
		if( arrNpcs != null )
		{
			for( int i = 0; i < arrNpcs.Count; ++i )
			{
				JSONNode jsonNpc = arrNpcs[i];
				
				stCutsceneObject stObj = new stCutsceneObject();
				stObj.nConstantID = jsonNpc["constantID"].AsInt;
				stObj.strMobName = (string)jsonNpc["mobName"];
				stObj.strControllerName = (string)jsonNpc["contollerName"];
				stObj.strAvatarName = (string)jsonNpc["avatarName"];
				stObj.bApplyRootmotion = jsonNpc["applyRootmotion"].AsBool;
				stObj.bEquipWeapon = jsonNpc["isEquipWeapon"].AsBool;
				stObj.v3Pos.x = jsonNpc["posx"].AsFloat;
				stObj.v3Pos.y = jsonNpc["posy"].AsFloat;
				stObj.v3Pos.z = jsonNpc["posz"].AsFloat;
				stObj.qRot.x = jsonNpc["rotx"].AsFloat;
				stObj.qRot.y = jsonNpc["roty"].AsFloat;
				stObj.qRot.z = jsonNpc["rotz"].AsFloat;
				stObj.qRot.w = jsonNpc["rotw"].AsFloat;
				stObj.v3Scale.x = jsonNpc["scalex"].AsFloat;
				stObj.v3Scale.y = jsonNpc["scaley"].AsFloat;
				stObj.v3Scale.z = jsonNpc["scalez"].AsFloat;
				
				stObj.fWalkSpeedScale = jsonNpc["movementWalkSpeedScale"].AsFloat;
				stObj.fRunSpeedScale = jsonNpc["movementRunSpeedScale"].AsFloat;
				stObj.fAcceleration = jsonNpc["movementAcceleration"].AsFloat;
				stObj.fDeceleration = jsonNpc["movementDeceleration"].AsFloat;
				stObj.fMinimumRunDistance = jsonNpc["movementMinimumRunDistance"].AsFloat;
				stObj.fTurnSpeed = jsonNpc["movementTurnSpeed"].AsFloat;
				stObj.bTurnBeforeWalking = jsonNpc["movementTurnBeforeWalking"].AsBool;
				
				stObj.strTalkParam = (string)jsonNpc["talkParam"];
				
				stObj.v3WeaponPos.x = jsonNpc["weapon_posx"].AsFloat;
				stObj.v3WeaponPos.y = jsonNpc["weapon_posy"].AsFloat;
				stObj.v3WeaponPos.z = jsonNpc["weapon_posz"].AsFloat;
				stObj.qWeaponRot.x = jsonNpc["weapon_rotx"].AsFloat;
				stObj.qWeaponRot.y = jsonNpc["weapon_roty"].AsFloat;
				stObj.qWeaponRot.z = jsonNpc["weapon_rotz"].AsFloat;
				stObj.qWeaponRot.w = jsonNpc["weapon_rotw"].AsFloat;
				stObj.v3WeaponScale.x = jsonNpc["weapon_scalex"].AsFloat;
				stObj.v3WeaponScale.y = jsonNpc["weapon_scaley"].AsFloat;
				stObj.v3WeaponScale.z = jsonNpc["weapon_scalez"].AsFloat;
				
				
				prlList.Add( stObj );
			}
		}
	}
}
