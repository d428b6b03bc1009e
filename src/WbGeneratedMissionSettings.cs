/*
 * Serializable settings for generating one type of mission: availability, a difficulty-sum limit,
 * a submission count range and a repetition limit.
 */
using System;
[Serializable]
public class WbGeneratedMissionSettings {
	public WbGeneratedMissionType generatedMissionType;
	public WbGeneratedMissionAvailability missionAvailability;
	public int maxDifficultySum;
	public int minSubmissionCount;
	public int maxSubmissionCount;
	public int maxRepetition;
}
