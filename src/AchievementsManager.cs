/*
 * Builds the game's full list of achievements with their OpenFeint IDs and conditions, then checks
 * them all whenever a level ends. Init must run before LevelEnded, because LevelEnded walks the
 * list that Init creates. Each achievement is tested only while still locked, and a true result
 * from its LevelEndedEvent triggers UnlockAchievement. Dependent achievements read the m_unlocked
 * flags of other entries, so they are added after the achievements they depend on. That order lets
 * one LevelEnded pass unlock both a collector and the meta-achievement above it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager
{
	/// <summary>
	/// Checked in insertion order by LevelEnded; the dependent achievements added last rely on that
	/// order.
	/// </summary>
	private List<Achievement> m_achievements;
	
	public void Init()
	{
		// Running Init again replaces the list and discards any m_unlocked flags gathered so far.
		m_achievements = new List<Achievement>();
		
		//TUTORIAL
		m_achievements.Add(new GetMinimalJunkAchievement(1305872,"Tutorial_2a_NertJump",0));
		m_achievements.Add(new GetMinimalJunkAchievement(1305942, "Tutorial_2b_NertJump_Prove",0));
		m_achievements.Add(new GetMinimalJunkAchievement(1305952, "Intro2",5));
		m_achievements.Add(new GetMinimalJunkAchievement(1305962, "Tutorial_JumpAndNert_Prove",10));
		m_achievements.Add(new GetMinimalJunkAchievement(1305972, "ZorLevelD",5));
		//BEAT BONUS!!
		m_achievements.Add(new BonusLevelMasterAchievement(1306322, "Bonus0",140));
		m_achievements.Add(new BonusLevelMasterAchievement(1306332, "Bonus1",300));
		m_achievements.Add(new BonusLevelMasterAchievement(1306342, "Bonus2",100));
		m_achievements.Add(new BonusLevelMasterAchievement(1306352, "Bonus3",120));
		m_achievements.Add(new BonusLevelMasterAchievement(1306382, "Bonus4",100));
		m_achievements.Add(new BonusLevelMasterAchievement(1306372, "Bonus5",300));
		
		//TRAINING!!
		m_achievements.Add(new MinimalDeathAchievement(1306272,"LevelA",0));
		m_achievements.Add(new MinimalDeathAchievement(1306282,"LevelB",0));
		m_achievements.Add(new MinimalDeathAchievement(1306292,"BramLevelE",0));
		m_achievements.Add(new MinimalDeathAchievement(1306302,"Quil_LevelE_HELL",0));
		m_achievements.Add(new MinimalDeathAchievement(1306312,"ZorLevelA_HELL",0));
		//RESCUE!!		
		GalaxyCollectorAchievement basicRescueAchievement = new GalaxyCollectorAchievement(1306432);
		basicRescueAchievement.AddConcernedLevel("Tutorial_1a_Jump");
		basicRescueAchievement.AddConcernedLevel("Tutorial_2a_NertJump");
		basicRescueAchievement.AddConcernedLevel("Tutorial_2b_NertJump_Prove");
		basicRescueAchievement.AddConcernedLevel("Tutorial_JumpAndNert_Prove");
		basicRescueAchievement.AddConcernedLevel("Tutorial_3a_VertJump");
		basicRescueAchievement.AddConcernedLevel("Tutorial_3b_VertJump_Prove");
		basicRescueAchievement.AddConcernedLevel("Tutorial_4a_Glide");
		basicRescueAchievement.AddConcernedLevel("Tutorial_4b_Glide_Prove");
		basicRescueAchievement.AddConcernedLevel("Intro2");
		basicRescueAchievement.AddConcernedLevel("Quil_Level_L");
		basicRescueAchievement.AddConcernedLevel("BramLevelC");
		basicRescueAchievement.AddConcernedLevel("ZorLevelC");
		basicRescueAchievement.AddConcernedLevel("BramLevelH");
		basicRescueAchievement.AddConcernedLevel("ZorLevelB");
		m_achievements.Add(basicRescueAchievement);
		GalaxyCollectorAchievement lostStarsAchievement = new GalaxyCollectorAchievement(1306442);
		lostStarsAchievement.AddConcernedLevel("Quil_LevelE");
		lostStarsAchievement.AddConcernedLevel("ZorLevelD");
		lostStarsAchievement.AddConcernedLevel("Quil_LevelG");
		lostStarsAchievement.AddConcernedLevel("LevelA");
		lostStarsAchievement.AddConcernedLevel("LevelC");
		lostStarsAchievement.AddConcernedLevel("LevelB");
		lostStarsAchievement.AddConcernedLevel("BramLevelG");
		lostStarsAchievement.AddConcernedLevel("BramLevelD");
		lostStarsAchievement.AddConcernedLevel("Quil_LevelI");
		lostStarsAchievement.AddConcernedLevel("BramLevelK");
		lostStarsAchievement.AddConcernedLevel("TovLevelE");
		m_achievements.Add(lostStarsAchievement);
		GalaxyCollectorAchievement allOtherStarsAchievement = new GalaxyCollectorAchievement(1306452);
		allOtherStarsAchievement.AddConcernedLevel("ZorLevelA");
		allOtherStarsAchievement.AddConcernedLevel("Quil_LevelH");
		allOtherStarsAchievement.AddConcernedLevel("BramLevelJ");
		allOtherStarsAchievement.AddConcernedLevel("BramLevelE");
		allOtherStarsAchievement.AddConcernedLevel("ZorLevelF");
		allOtherStarsAchievement.AddConcernedLevel("TovLevelA");
		allOtherStarsAchievement.AddConcernedLevel("ZorLevelE");
		allOtherStarsAchievement.AddConcernedLevel("BramLevelI");
		allOtherStarsAchievement.AddConcernedLevel("Quil_LevelK_M");
		allOtherStarsAchievement.AddConcernedLevel("TovLevelB");
		allOtherStarsAchievement.AddConcernedLevel("TovLevelF");
		allOtherStarsAchievement.AddConcernedLevel("TovLevelD");
		allOtherStarsAchievement.AddConcernedLevel("TovLevelG");
		m_achievements.Add(allOtherStarsAchievement);
		// In inferno scrap mode, each listed hell level must also have its saved secured value
		// equal the level's full collectable value, on top of the CollectablesStar check.
		GalaxyCollectorAchievement infernoScrapCollector = new GalaxyCollectorAchievement(1306402);
		infernoScrapCollector.SetBasedOnInfernoScrap(true);
		infernoScrapCollector.AddConcernedLevel("Quil_Level_L_Hell");
		infernoScrapCollector.AddConcernedLevel("BramLevelC_HELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelC_HELL");
		infernoScrapCollector.AddConcernedLevel("BramLevelH_HELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelB_HELL");
		infernoScrapCollector.AddConcernedLevel("Quil_LevelE_HELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelD_HELL");
		infernoScrapCollector.AddConcernedLevel("Quil_LevelG_Hell");
		infernoScrapCollector.AddConcernedLevel("LevelA_Hell");
		infernoScrapCollector.AddConcernedLevel("LevelC_Hell");
		infernoScrapCollector.AddConcernedLevel("LevelB_Hell");
		infernoScrapCollector.AddConcernedLevel("BramLevelG_Hell");
		infernoScrapCollector.AddConcernedLevel("BramLevelD_HELL");
		infernoScrapCollector.AddConcernedLevel("Quil_LevelI_Hell");
		infernoScrapCollector.AddConcernedLevel("BramLevelK_HELL");
		infernoScrapCollector.AddConcernedLevel("TovLevelEHELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelA_HELL");
		infernoScrapCollector.AddConcernedLevel("Quil_LevelH_Hell");
		infernoScrapCollector.AddConcernedLevel("BramLevelJ_HELL");
		infernoScrapCollector.AddConcernedLevel("BramLevelE_HELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelF_HELL");
		infernoScrapCollector.AddConcernedLevel("TovLevelAHELL");
		infernoScrapCollector.AddConcernedLevel("ZorLevelE_HELL");
		infernoScrapCollector.AddConcernedLevel("BramLevelI_HELL");
		m_achievements.Add(infernoScrapCollector);	
		// Badge collectors repeat the three normal level groups, but every level needs both its
		// collectables star and its time star.
		GalaxyBadgeCollectorAchievement basicRescueBadgeCollector = new GalaxyBadgeCollectorAchievement(1306472);
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_1a_Jump");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_2a_NertJump");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_2b_NertJump_Prove");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_JumpAndNert_Prove");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_3a_VertJump");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_3b_VertJump_Prove");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_4a_Glide");
		basicRescueBadgeCollector.AddConcernedLevel("Tutorial_4b_Glide_Prove");
		basicRescueBadgeCollector.AddConcernedLevel("Intro2");
		basicRescueBadgeCollector.AddConcernedLevel("Quil_Level_L");
		basicRescueBadgeCollector.AddConcernedLevel("BramLevelC");
		basicRescueBadgeCollector.AddConcernedLevel("ZorLevelC");
		basicRescueBadgeCollector.AddConcernedLevel("BramLevelH");
		basicRescueBadgeCollector.AddConcernedLevel("ZorLevelB");
		m_achievements.Add(basicRescueBadgeCollector);
		GalaxyBadgeCollectorAchievement lostStarBadgeCollector = new GalaxyBadgeCollectorAchievement(1306482);
		lostStarBadgeCollector.AddConcernedLevel("Quil_LevelE");
		lostStarBadgeCollector.AddConcernedLevel("ZorLevelD");
		lostStarBadgeCollector.AddConcernedLevel("Quil_LevelG");
		lostStarBadgeCollector.AddConcernedLevel("LevelA");
		lostStarBadgeCollector.AddConcernedLevel("LevelC");
		lostStarBadgeCollector.AddConcernedLevel("LevelB");
		lostStarBadgeCollector.AddConcernedLevel("BramLevelG");
		lostStarBadgeCollector.AddConcernedLevel("BramLevelD");
		lostStarBadgeCollector.AddConcernedLevel("Quil_LevelI");
		lostStarBadgeCollector.AddConcernedLevel("BramLevelK");
		lostStarBadgeCollector.AddConcernedLevel("TovLevelE");
		m_achievements.Add(lostStarBadgeCollector);
		GalaxyBadgeCollectorAchievement allOtherStarsBadgeCollector = new GalaxyBadgeCollectorAchievement(1306492);
		allOtherStarsBadgeCollector.AddConcernedLevel("ZorLevelA");
		allOtherStarsBadgeCollector.AddConcernedLevel("Quil_LevelH");
		allOtherStarsBadgeCollector.AddConcernedLevel("BramLevelJ");
		allOtherStarsBadgeCollector.AddConcernedLevel("BramLevelE");
		allOtherStarsBadgeCollector.AddConcernedLevel("ZorLevelF");
		allOtherStarsBadgeCollector.AddConcernedLevel("TovLevelA");
		allOtherStarsBadgeCollector.AddConcernedLevel("ZorLevelE");
		allOtherStarsBadgeCollector.AddConcernedLevel("BramLevelI");
		allOtherStarsBadgeCollector.AddConcernedLevel("Quil_LevelK_M");
		allOtherStarsBadgeCollector.AddConcernedLevel("TovLevelB");
		allOtherStarsBadgeCollector.AddConcernedLevel("TovLevelF");
		allOtherStarsBadgeCollector.AddConcernedLevel("TovLevelD");
		allOtherStarsBadgeCollector.AddConcernedLevel("TovLevelG");
		m_achievements.Add(allOtherStarsBadgeCollector);
		// Unlocks once the three collector achievements above are all unlocked. It holds the same
		// objects, so it reads their live m_unlocked flags.
		AchievementDependentAchievement topRescueAchievement = new AchievementDependentAchievement(1306392);
		topRescueAchievement.AddDependentAchievement(basicRescueAchievement);
		topRescueAchievement.AddDependentAchievement(lostStarsAchievement);
		topRescueAchievement.AddDependentAchievement(allOtherStarsAchievement);
		m_achievements.Add(topRescueAchievement);
		// A second tier of the chain: it depends on topRescueAchievement. It can unlock in the
		// same pass only because topRescueAchievement sits earlier in the list.
		AchievementDependentAchievement topStarRescueAchievement = new AchievementDependentAchievement(1306412);
		topStarRescueAchievement.AddDependentAchievement(topRescueAchievement);
		topStarRescueAchievement.AddDependentAchievement(infernoScrapCollector);
		m_achievements.Add(topStarRescueAchievement);
		// Same pattern for the badge collectors: unlocks only after all three badge groups are
		// unlocked.
		AchievementDependentAchievement allBadgesAchievement = new AchievementDependentAchievement(1306422);
		allBadgesAchievement.AddDependentAchievement(basicRescueBadgeCollector);
		allBadgesAchievement.AddDependentAchievement(lostStarBadgeCollector);
		allBadgesAchievement.AddDependentAchievement(allOtherStarsBadgeCollector);
		m_achievements.Add(allBadgesAchievement);
		//JUNK!!!
		GetTotalJunkAchievement allJunkAchievement = new GetTotalJunkAchievement(1306512,168);
		m_achievements.Add(allJunkAchievement);
		GetTotalJunkAchievement allNeededJunkAchievement = new GetTotalJunkAchievement(1306522,730);
		m_achievements.Add(allNeededJunkAchievement);
		m_achievements.Add(new GetTotalJunkAchievement(1306792,500));
		m_achievements.Add(new GetTotalJunkAchievement(1306802,1000));
		m_achievements.Add(new GetTotalJunkAchievement(1306812,2000));
		
		// Runs only after every entry exists; the base Init is empty and none of the subclasses
		// here override it.
		foreach(Achievement theAchievement in m_achievements)
		{
			theAchievement.Init();
		}
	}
	
	public void LevelEnded()
	{
		// Checking m_unlocked first skips condition work for anything already unlocked and avoids
		// asking the service again.
		foreach(Achievement achievement in m_achievements)
		{
			// If the OpenFeint controller is missing, UnlockAchievement leaves m_unlocked false.
			// The achievement is then retried at the next level end, and its dependents stay
			// locked until then.
			if(achievement.m_unlocked == false && achievement.LevelEndedEvent())
			{
				achievement.UnlockAchievement();
			}
		}
	}
}
