using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace AdjutantExtension
{
	public static class AdjutantUtil
	{
		/// <summary>
		/// 초월한 부관의 고유 색상을 얻어옵니다.
		/// </summary>
		public static Color TranscendenceColor(this stAdjutant a) 
		{
			return new Color(0.6784314f, 0.8666667f, 0.011764706f, 1.0f);
		}

		/// <summary>
		/// 부관 합성이 가능한지? 조건은 게임 constant 데이터를를 가져옵니다.
		/// </summary>
		public static bool IsFusion(this stAdjutant a)
		{
			stAdjutantData adjutantData;
			if(DataManager.GetAdjutantData(a.strDefaultKey, out adjutantData))
			{
				// Grades up to 5 fuse at level 10 regardless of transcendence; higher grades need
				// full transcendence and their raised level cap.
				if(adjutantData.grade <= 5
				&& a.iLv == 10)
				{
					//5성급 이하는 레벨 10에서 합성이 가능하다.
					return true;
				}
	
				int transcendence = DataManager.GetETC("Adjutant", "AdjutantTranscendenceNumber");

				if(transcendence > 0)
				{
					if(a.GetTranscendenceLevel() >= transcendence) //transcendence level
					{
						if(a.IsMaxLevel2()) //level max
						{
							int maxFusionGrade = DataManager.GetETC("Account", "AdjutantFusionLimit");
							
							// Grades at or above the account fusion limit can never fuse.
							if(adjutantData.grade < maxFusionGrade)
								return true;
							else
								return false;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 부관 초월이 가능한지? 조건은 게임 constant 데이터를를 가져옵니다.
		/// </summary>
		public static bool IsTranscendence(this stAdjutant a)
		{
			int transcendence = DataManager.GetETC("Adjutant", "AdjutantTranscendenceNumber");

			// A zero or negative configured count turns transcendence off entirely.
			if(transcendence <= 0)
			{
				return false;
			}
			else
			{
				if(a.GetTranscendenceLevel() >= transcendence) //transcendence level
				{
					return false; //최대치
				}

				stAdjutantData adjutantData;
				if(DataManager.GetAdjutantData(a.strDefaultKey, out adjutantData))
				{
					// Only grade 6 and above at their raised level cap can transcend.
					if (adjutantData.grade >= 6
					&& a.IsMaxLevel2()) //level max
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// 해당 초월이 최고치인지?
		/// </summary>
		public static bool IsMaxTranscendence(this stAdjutant a)
		{
			int transcendence = DataManager.GetETC("Adjutant", "AdjutantTranscendenceNumber");
			
			// Exact equality, so a count above the configured maximum does not report as max.
			if(a.iTranscendence == transcendence) //transcendence level
			{
				return true; //최대치
			}
			return false;
		}
		
		/// <summary>
		/// 부관의 초월 레벨을 가져옵니다.
		/// </summary>
		public static int GetTranscendenceLevel(this stAdjutant a)
		{
			return a.iTranscendence;
		}
		
		/// <summary>
		/// 부관 합성시 얻은 강화 상태에 따른 실제 최대 레벨을 가져옵니다.
		/// </summary>
		public static int GetMaxLevel(this stAdjutant a)
		{
			stAdjutantData adjutantData;
			if(DataManager.GetAdjutantData(a.strDefaultKey, out adjutantData))
			{
				//[근본] 등급에 따른 최대 레벨을 세팅한다.
				int grade = adjutantData.grade;
				int tran_level = a.GetTranscendenceLevel();
				
				int extraLv = 0;
				if(tran_level > 0)
				{
					int tranExtraLv = a.GetTranscendenceLevelTerm();
					if(tranExtraLv > 0)
					{
						extraLv = tranExtraLv;
					}
				}
				
				List<int> MaxLevelList = DataManager.GetETC<int>("Adjutant", "AdjutantMaxLevel");
				
				int gradeIndex = grade - 1; //등급에 따른 인덱스
				
				// Checked after the list fetch but before indexing, since grade 0 would index -1.
				if(grade <= 0)
					return 0;

				// A grade with no entry in AdjutantMaxLevel throws here; grade 3 with base list
				// [10,20,30] and terms [5,5] at transcendence 2 gives 30+10=40.
				return MaxLevelList[gradeIndex] + extraLv;
			}
			return 0;
		}

		/// <summary>
		/// 부관의 강화 상태에 따른 실제 최대 레벨인지?
		/// </summary>
		public static bool IsMaxLevel(this stAdjutant a)
		{
			stAdjutantData adjutantData;
			if(DataManager.GetAdjutantData(a.strDefaultKey, out adjutantData))
			{
				//[근본] 등급에 따른 최대 레벨을 세팅한다.
				int grade = adjutantData.grade;
				List<int> MaxLevelList = DataManager.GetETC<int>("Adjutant", "AdjutantMaxLevel");
				int gradeIndex = grade - 1; //등급에 따른 인덱스
				
				if (grade <= 0)
					return false;
				
				int levelValue = MaxLevelList[gradeIndex];
				
				if(a.iLv == levelValue)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 부관의 강화 상태에 따른 실제 최대 레벨인지?
		/// </summary>
		public static bool IsMaxLevel2(this stAdjutant a)
		{
			stAdjutantData adjutantData;
			if(DataManager.GetAdjutantData(a.strDefaultKey, out adjutantData))
			{
				//[근본] 등급에 따른 최대 레벨을 세팅한다.
				int grade = adjutantData.grade;
				int tran_level = a.GetTranscendenceLevel();
				
				int extraLv = 0;
				if(tran_level > 0)
				{
					int tranExtraLv = a.GetTranscendenceLevelTerm();
					if(tranExtraLv > 0)
					{
						extraLv = tranExtraLv;
					}
				}
				
				List<int> MaxLevelList = DataManager.GetETC<int>("Adjutant", "AdjutantMaxLevel");
				int gradeIndex = grade - 1; //등급에 따른 인덱스
				
				if (grade <= 0)
					return false;
				
				int levelValue = MaxLevelList[gradeIndex] + extraLv;
				
				if(a.iLv == levelValue)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// 부관의 초월 진행 상태에 따른 최대 레벨 증가값을 가져옵니다. 
		/// __do not use this function__ please use it below function
		/// GetMaxLevel()
		/// </summary>
		public static int GetTranscendenceLevelTerm(this stAdjutant a)
		{
			int extraLv = 0;
			
			List<int> TranscendenceTerms = DataManager.GetETC<int>("Adjutant", "AdjutantTranscendenceLevelTerm");
			
			// A count above the number of configured terms is logged and treated as no bonus
			// rather than read past the list.
			if(a.iTranscendence > TranscendenceTerms.Count)
			{
				DataManager.DebugLogError("adjutant transcendence value error : " + a.iTranscendence);
				return 0;
			}
			
			//진행한 초월 횟수만큼 최대 레벨 증가값을 합산해 가져온다.
			for(int i=0; i<a.iTranscendence; ++i)
			{
				extraLv += TranscendenceTerms[i];
			}
			
			return extraLv;
		}

		/// <summary>
		/// 부관의 초월에 필요한 비용을 가져옵니다. 단 골드만 가져옵니다.
		/// </summary>
		public static int GetTranscendencePrice(this stAdjutant a)
		{
			List<int> TranscendenceGold = DataManager.GetETC<int>("Adjutant", "AdjutantTranscendenceCost");
			
			// An empty cost list means transcendence costs nothing.
			if(TranscendenceGold.Count == 0)
			{
				return 0;
			}

			int price = 0;
			
			// Indexed by the current transcendence count, so the list needs one entry per step; a
			// count equal to the list length throws.
			price = TranscendenceGold[a.iTranscendence];

			return price;
		}

		/// <summary>
		/// 초월 재료로 사용할 수 있는 부관 목록을 가져옵니다.
		/// </summary>
		public static ArrayList GetTranscendenceMaterialList(this stAdjutant a)
		{
			ArrayList adjutantDataList = new ArrayList();
			
			// If the adjutant's own data is missing, the search grade stays 0 and only materials
			// with grade 0 match.
			int searchGrade = 0;
			
			stAdjutantData searchData;
			if(DataManager.GetAdjutantData(a.strDefaultKey, out searchData))
			{
				searchGrade = searchData.grade;
			}
			
			foreach(stAdjutant adjutantData in DataManager.Instance.AdjutantList)
			{
				stAdjutantData materialData;
				if(!DataManager.GetAdjutantData(adjutantData.strDefaultKey, out materialData))
					continue;

				if(materialData.grade != searchGrade)
					continue;
				
				// Materials must share the grade, be unequipped, idle, unwounded, not new, and not
				// the adjutant itself.
				if(DataManager.IsEquipedAdjutant(adjutantData.strID))
					continue;
				else if(adjutantData.adjutantStatus != stAdjutant.Status.STATUS_NORMAL)
					continue;
				else if(adjutantData.woundEffect != 0)
					continue;
				else if(adjutantData.iDomination != 0)
					continue;
				else if(adjutantData._get_adjutantNew == true)
					continue;
				else if(adjutantData.IsWound() == true)
					continue;
				else if(adjutantData.strID == a.strID)
					continue;
				else
					adjutantDataList.Add(adjutantData);
			}
			
			return adjutantDataList;
		}
	}
}
