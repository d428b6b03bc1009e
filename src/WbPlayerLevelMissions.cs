/*
 * Pairs a player level with its list of generated mission settings.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class WbPlayerLevelMissions {
	public int level;
	public List<WbGeneratedMissionSettings> GeneratedMissionSettings;

}
