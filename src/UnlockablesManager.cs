/*
 * Holds the unlock progress and notices shown after a level. Init must run before anything else,
 * because it creates the lists every other method uses. Other code registers the scrap still
 * needed per galaxy or planet, and achievements earned during play are held aside. At the end of a
 * level, PopulateUnlockablesQueue turns any requirement met by the newly secured scrap, a newly
 * finished planet, a just unlocked inferno level, and all held achievements into a first-in,
 * first-out queue. Callers then drain
 * that queue with PeekUnlockable and PopUnlockable. UpdateUnlockablesOnLevelExit subtracts the new
 * scrap and drops the requirements that are met.
 */
using System.Collections.Generic;
using System;

public class UnlockablesManager {

    private List<Unlockable> m_unlockablesQueue;
    /// <summary>
    /// Achievements wait here until the next PopulateUnlockablesQueue, which moves them to the
    /// queue.
    /// </summary>
    private List<Unlockable> m_achievementsEarned;

    /// <summary>
    /// Each entry stores the scrap still missing under a name, kept apart for normal and inferno
    /// scrap.
    /// </summary>
    private List<UnlockData> m_galaxyUnlockData;
    private List<UnlockData> m_planetUnlockData;

    // Hell level unlock
    private bool m_justUnlockedHellLevel;
    /// <summary>
    /// Whether the bonus level was already unlocked when the level started. A later change from
    /// false to true marks a planet finished during this level.
    /// </summary>
    private bool m_wasPlanetComplete;

    public void Init() {
        this.m_unlockablesQueue = new List<Unlockable>();
        this.m_achievementsEarned = new List<Unlockable>();

        m_galaxyUnlockData = new List<UnlockData>();
        m_planetUnlockData = new List<UnlockData>();
    }

    public void OnLevelStartPre() {
        this.m_wasPlanetComplete = Game.Instance().IsBonusLevelUnlocked();
    }

    /// <summary>
    /// Takes from the front, so notices come out in the order they were queued. Returns null when
    /// the queue is empty.
    /// </summary>
    public Unlockable PopUnlockable() {
        if (this.m_unlockablesQueue.Count > 0) {
            Unlockable pop = this.m_unlockablesQueue[0];
            this.m_unlockablesQueue.RemoveAt(0);
            return pop;
        }
        return null;
    }

    public Unlockable PeekUnlockable() {
        if (this.m_unlockablesQueue.Count > 0) {
            return this.m_unlockablesQueue[0];
        }
        return null;
    }

    /// <summary>
    /// Reads the remaining amounts as they stand, so it has to run before
    /// UpdateUnlockablesOnLevelExit subtracts and removes them. An entry is queued when the new
    /// scrap reaches what remains. For example, 20 remaining with 20 secured queues it, while 19
    /// secured does not.
    /// </summary>
    public void PopulateUnlockablesQueue(int newCollectablesSecured, bool isInfernoScrap) {
        // Add galaxy unlocks
        foreach (UnlockData galaxy in m_galaxyUnlockData) {
            if (galaxy.m_requriesInfernoScrap == isInfernoScrap && galaxy.m_scrapRequiredToUnlock <= newCollectablesSecured) {
                Unlockable newGalaxyUnlock = new Unlockable(UnlockType.Galaxy, galaxy.m_unlockName);
                this.m_unlockablesQueue.Add(newGalaxyUnlock);
            }
        }

        // Add planet unlocks
        foreach (UnlockData planet in m_planetUnlockData) {
            if (planet.m_requriesInfernoScrap == isInfernoScrap && planet.m_scrapRequiredToUnlock <= newCollectablesSecured) {
                Unlockable newPlanetUnlock = new Unlockable(UnlockType.Planet, planet.m_unlockName);
                this.m_unlockablesQueue.Add(newPlanetUnlock);
            }
        }

        // This uses the snapshot from OnLevelStartPre. Without that call the flag stays false, and
        // any unlocked bonus level would report the planet as finished.
        if (Game.Instance().IsBonusLevelUnlocked() && !m_wasPlanetComplete) {
            Unlockable newPlanetComplete = new Unlockable(UnlockType.FinishedPlanet, Game.Instance().GetPlanetName());
            this.m_unlockablesQueue.Add(newPlanetComplete);
        }

        // Add the hell level unlock, set by the results screen's SaveStats just before this call
        if (m_justUnlockedHellLevel) {
            this.m_unlockablesQueue.Add(new Unlockable(UnlockType.HellLevel, string.Empty));
            m_justUnlockedHellLevel = false;
        }
        
        // Add all achievements
        
        foreach (Unlockable achievement in m_achievementsEarned) {
            this.m_unlockablesQueue.Add(achievement);
        }
        // Cleared after copying, so each achievement is queued only once.
        m_achievementsEarned.Clear();
    }

    /// <summary>
    /// A name already present only has its amount replaced, and its inferno flag is kept. Otherwise
    /// a new entry is added.
    /// </summary>
    public void AddGalaxyUnlockableData(string galaxyName, int scrapToUnlock, bool requiresInferno) {
        // See if the data already exists and we just need to update it
        foreach(UnlockData galaxy in m_galaxyUnlockData) {
            // CompareTo returns 0 for equal strings under the current culture's comparison.
            if(galaxy.m_unlockName.CompareTo(galaxyName) == 0) {
                galaxy.m_scrapRequiredToUnlock = scrapToUnlock;
                return;
            }
        }

        // Need to make new one
        UnlockData newUnlockData = new UnlockData(galaxyName, scrapToUnlock, requiresInferno);
        m_galaxyUnlockData.Add(newUnlockData);
    }

    public void AddPlanetUnlockableData(string planetName, int scrapToUnlock, bool requiresInferno) {        
        // See if the data already exists and we just need to update it
        foreach(UnlockData planet in m_planetUnlockData) {
            if(planet.m_unlockName.CompareTo(planetName) == 0) {
                planet.m_scrapRequiredToUnlock = scrapToUnlock;
                return;
            }
        }

        // Need to make new one
        UnlockData newUnlockData = new UnlockData(planetName, scrapToUnlock, requiresInferno);
        m_planetUnlockData.Add(newUnlockData);
    }

    public void AddUnlockedAchievement(string achievementName) {
        Unlockable newAchievementUnlock = new Unlockable(UnlockType.Achievement, achievementName);
        this.m_achievementsEarned.Add(newAchievementUnlock);
    }

    public void JustUnlockedHellLevel() {
        m_justUnlockedHellLevel = true;
    }

    public bool GetJustUnlockedHellLevel() {
        return m_justUnlockedHellLevel;
    }

    /// <summary>
    /// Only entries that use the same scrap kind as the new scrap are reduced. Entries at or below
    /// zero are removed.
    /// </summary>
    public void UpdateUnlockablesOnLevelExit(int newCollectablesSecured, bool isInfernoScrap) {
        List<int> depletedUnlocksIndices = new List<int>();

        // Update galaxy unlock progress
        int numGalaxies = m_galaxyUnlockData.Count;
        for (int i = 0; i < numGalaxies; i++) {
            UnlockData galaxy = m_galaxyUnlockData[i];
            if (galaxy.m_requriesInfernoScrap == isInfernoScrap) {
                galaxy.m_scrapRequiredToUnlock -= newCollectablesSecured;
                if (galaxy.m_scrapRequiredToUnlock <= 0) {
                    depletedUnlocksIndices.Add(i);
                }
            }
        }

        // Removing the highest index first keeps the lower indices still in the list valid. For
        // example, indices 1 and 3 are removed as 3, then 1.
        depletedUnlocksIndices.Sort();
        depletedUnlocksIndices.Reverse();
        foreach (int index in depletedUnlocksIndices) {
            m_galaxyUnlockData.RemoveAt(index);
        }
        // Emptied so the same list can collect planet indices next.
        depletedUnlocksIndices.Clear();

        // Update planet unlock progress
        int numPlanets = m_planetUnlockData.Count;
        for (int i = 0; i < numPlanets; i++) {
            UnlockData planet = m_planetUnlockData[i];
            if (planet.m_requriesInfernoScrap == isInfernoScrap) {
                planet.m_scrapRequiredToUnlock -= newCollectablesSecured;
                if (planet.m_scrapRequiredToUnlock <= 0) {
                    depletedUnlocksIndices.Add(i);
                }
            }
        }

        depletedUnlocksIndices.Sort();
        depletedUnlocksIndices.Reverse();
        foreach (int index in depletedUnlocksIndices) {
            m_planetUnlockData.RemoveAt(index);
        }
    }

    public enum UnlockType {
        Galaxy,
        Planet,
        FinishedPlanet,
        HellLevel,
        Achievement
    }

    /// <summary>
    /// One queued notice. ToString builds its display text from a localized prefix and the
    /// description.
    /// </summary>
    public class Unlockable {
        private UnlockType m_unlockType;
        // e.g. "Planet X" , or "Galaxy X"
        private string m_unlockDescription;

        public Unlockable(UnlockType type, string description) {
            m_unlockType = type;
            m_unlockDescription = description;
        }

        public override string ToString() {
            switch (m_unlockType) {
                case UnlockType.Galaxy: {
                        return Language.Get("UnlockedGalaxy") + m_unlockDescription;
                    }
                case UnlockType.Planet: {
                    return Language.Get("UnlockedPlanet") + m_unlockDescription;
                    }
                case UnlockType.FinishedPlanet: {
                        return Language.Get("CompletedPlanet") + m_unlockDescription;
                    }
                case UnlockType.HellLevel: {
                        // This type ignores the description and shows only the localized text.
                        return Language.Get("UnlockedInfernoLevel");
                    }
                case UnlockType.Achievement: {
                        return Language.Get("UnlockedAchievement") + "\"" + m_unlockDescription + "\"";
                    }
                default: {
                        // Reached only by a value outside the declared enum members.
                        return "ERROR: Achivement type not found!";
                    }
            }
        }
    }

    /// <summary>
    /// A reference type, so changing its fields while looping over a list changes the stored entry
    /// itself.
    /// </summary>
    public class UnlockData {
        public string m_unlockName;
        public int m_scrapRequiredToUnlock;
        public bool m_requriesInfernoScrap;

        public UnlockData(string name, int scrapToUnlock, bool requriesInfernoScrap) {
            this.m_unlockName = name;
            this.m_scrapRequiredToUnlock = scrapToUnlock;
            this.m_requriesInfernoScrap = requriesInfernoScrap;
        }
    }
}
