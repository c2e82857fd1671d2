/*
 * Declares, inside DataManager, the callback signatures used for socket connects, HTTP replies,
 * float formulas and prefab loads; one load signature takes another of these delegates as a
 * parameter.
 */
using System.Net;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
	public delegate void ConnectCallback(ClientSocket cs);

	/// <summary>
	/// Yields a float from an stAdjutantData and an stAdjutant; the calculation is whatever method
	/// gets bound.
	/// </summary>
	public delegate float FormulaDelegate(stAdjutantData stAdjData, stAdjutant sAdj);

	public delegate void HttpCallback(WWWProxy www);

	/// <summary>
	/// Takes the reply as a string plus a WebHeaderCollection, which is why System.Net is imported.
	/// </summary>
	public delegate void HttpCallbackSSL(string strJson, WebHeaderCollection headers);

    public delegate void LoadAdjutantCallback(int nSlot, Adjutant adjutant);

    public delegate void LoadMobCallback(GameObject parentObject, string strPrefabName, string strPrefabObjectName, GameObject prefabRet, int nDirect);

	public delegate void LoadMobCallback2(GameObject strPrefabName, stMobData bClone, Human human, Enemy[] enemy, Vector3 sClonePos, int nSummonIndex, int nDirect);

	public delegate void LoadMobCallback3(GameObject prefab, stMobData mob, stMobPosition pos, int nCode, int nIndex);

	/// <summary>
	/// Its last parameter is a LoadAdjutantCallback, so a handler can pass its result on through
	/// that signature.
	/// </summary>
	public delegate void LoadMobCallback4(GameObject prefabRet, stAdjutant sAdj, int nLv, int nGrowth, Player pc, LoadAdjutantCallback func);

	public delegate void LoadMobCallback5(GameObject objPrefab, stMobData mob, TKCutscene.stCutsceneObject sObj, GameObject objSummon);

	public delegate void LoadMobCallback6(GameObject objRet, string strPrefabName, TKCutscene.stCutsceneObject sObj, GameObject objPrefab);
}
